// The start example: opens the first scene as Unity would and runs the game for a while; the game's log prints.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        FirstScene.Open();
        PlayerLoopDriver.Run(600, 1f / 30f);
        Debug.Log("Launches kept in the records: " + GameMainController.Record.GetInt(PlayerKey.UB_LuanchTimes));
        PlayerLoopDriver.SendApplicationQuit();
    }
}
