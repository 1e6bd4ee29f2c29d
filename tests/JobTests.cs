/*
 * Starts the game once and checks that the title camera is up and that the camera's audio source
 * plays the first music clip with its low-pass filter on.
 */
using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void StartLoadsMainWithTitleCameraAndSavedTrack()
    {
        StartGame();
        Assert.NotNull(GameManager.i);
        Assert.True(CameraManager.i.IsAtMainMenu);
        var player = CameraManager.i.GetComponent<AudioSource>();
        Assert.Same(MusicManager.i.musics[0].clip, player.clip);
        Assert.True(player.isPlaying);
        Assert.True(CameraManager.i.GetComponent<AudioLowPassFilter>().enabled);
    }
}
