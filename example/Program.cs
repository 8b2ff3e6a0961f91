using System.IO;
using UnityEngine;

// Starts the game's scene and plays 12 s of frames at 60 a second; the log is printed as it runs.
Debug.Log(File.Exists(PlayerPrefs.path) ? "Local save found: " + PlayerPrefs.path : "No local save yet");
ApplicationController application = Scene.build();
for (int frame = 0; frame < 12 * 60; frame++)
    Engine.frame(1f / 60);

DataController data = application.getController<DataController>();
Debug.Log("Data loaded: " + data.m_dataLoaded + "; saved player data: " + PlayerPrefs.GetString("player-data-v0.66.7", ""));
