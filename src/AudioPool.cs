using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour; Unity creates it through AddComponent, not through this constructor.
/// </summary>
public class AudioPool : MonoBehaviour {

    List<AudioSource> asList;

    public AudioPool()
    {
      
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
