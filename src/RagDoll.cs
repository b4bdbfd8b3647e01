/*
 * Serializable containers that let the Inspector assign each ragdoll limb's upper and lower
 * segment objects.
 */
using System;
using UnityEngine;

[Serializable]
public class ArmParts {
    public GameObject shoulder;                         //大臂
    public GameObject elbow;                            //小臂
}
[Serializable]
public class LegParts {
    public GameObject hip;                              //大腿
    public GameObject knee;                             //小腿
}
