/*
 * Asset holding an array of background cell entries.
 */
using UnityEngine;

public class MapBgParam : ScriptableObject 
{
	public MapBgParamData[] datas;
	
}
