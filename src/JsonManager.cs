/*
 * Holds a log tag and a private AddType method that does nothing.
 */
using LitJson;
using UnityEngine;

public class JsonManager {
    private static string TAG = "JsonManager";

    private static void AddType(string Key) {
    }
}
