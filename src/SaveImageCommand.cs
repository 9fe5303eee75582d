using System;
using System.IO;
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Runs on SaveImageSignal(path, callback): copies the picture file at path into the player's
/// pictures (the "Pictures" folder under the persistent data path), under a new name each time so
/// earlier pictures are kept, then calls back with whether it was saved.
/// </summary>
public class SaveImageCommand : Command
{
    private const string PicturesFolder = "Pictures";

    [Inject]
    public string imagePath { get; set; }

    [Inject]
    public Action<bool> onSaved { get; set; }

    public override void Execute()
    {
        bool saved = Save();
        if (onSaved != null)
        {
            onSaved(saved);
        }
    }

    private bool Save()
    {
        if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
        {
            Debug.LogError("SaveImageCommand: no picture at " + imagePath);
            return false;
        }
        try
        {
            string folder = Path.Combine(Application.persistentDataPath, PicturesFolder);
            Directory.CreateDirectory(folder);
            // e.g. "shot_20240101120000000.png" is kept as "shot_20240101120000000_<now>.png";
            // a second save within the same millisecond gets "_1" and so on.
            string name = Path.GetFileNameWithoutExtension(imagePath) + "_" + CCTool.GetTime();
            string target = Path.Combine(folder, name + Path.GetExtension(imagePath));
            for (int i = 1; File.Exists(target); i++)
            {
                target = Path.Combine(folder, name + "_" + i + Path.GetExtension(imagePath));
            }
            File.Copy(imagePath, target);
            Debug.Log("SaveImageCommand: picture saved to " + target);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("SaveImageCommand: picture not saved: " + e.Message);
            return false;
        }
    }
}
