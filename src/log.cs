/*
 * Copies every Unity log message into a text file in a Logs folder on the desktop while the
 * component is enabled, creating the folder and path on the first message and ignoring write
 * errors.
 */
using System;
using System.IO;
using UnityEngine;

public class log : MonoBehaviour
{
    string filename = "";

    void OnEnable() {
        Application.logMessageReceived += Log;
    }

    void OnDisable() {
        Application.logMessageReceived -= Log;
    }

    public void Log(string logString, string stackTrace, LogType type) {
        if (filename == "") {
            string d = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/Logs";
            Directory.CreateDirectory(d);
            filename = d + "/my_log.txt";
        }
        try {
            File.AppendAllText(filename, type + ": " + logString + " - StackTrace: " + stackTrace + "\n");
        } catch  {}
    }
}
