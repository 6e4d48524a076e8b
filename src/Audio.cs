/*
 * Declares the audio file extensions that entries can select.
 */
using UnityEngine;

public class Audio
{
    public enum Extension { wav, ogg, mp3}
}
