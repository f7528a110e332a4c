/*
 * MonoBehaviour whose only member, isPlaying, always returns false.
 */
using System.IO.Compression;
using UnityEngine;
using Talrora;
using Ionic.Zlib;

public class MapEditor : MonoBehaviour
{
	static public bool isPlaying { get { return false; } }
}
