/*
 * Asset giving one cell's x and y and its terrain type.
 */
using UnityEngine;

public class MapBgParamData : ScriptableObject 
{
	public int x;
	public int y;
	public Type type;
	
	public enum Type
	{
		None,
		Unenterable,
		Water,
		Entrance,
	}
}
