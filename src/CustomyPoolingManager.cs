/*
 * Groups a list of audio sources with one volume factor.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

public class AudioSourceInfo {
    public List<AudioSource> sourceList;
    /// <summary>
    /// 0.0f ~ 1.0f
    /// </summary>
    public float volumeFactor;   
}
