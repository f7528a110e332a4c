/*
 * Static store of CharaData keyed by id, so a character's position and flags outlive its scene
 * object until the entry is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CharaDataCacheManager
{
    private static List<CharaData> caches = new List<CharaData>();

    /// <summary>
    /// Searches linearly. The initial position is used only when no entry with this id exists yet;
    /// otherwise the stored entry and its position are returned.
    /// </summary>
    public static CharaData Get( uint id, Vector2 initialPos )
    {
        foreach( CharaData c in caches )
        {
            if( c.Id == id )
                return c;
        }
        CharaData data = new CharaData( id, initialPos );
        caches.Add( data );
        return data;
    }

    public static void Clear() { caches.Clear(); }

    public static void ClearFromId( uint id )
    {
        for( int i = caches.Count - 1;i >= 0;i-- )
        {
            if( caches[i].Id == id )
            {
                caches.Remove( caches[i] );
                return;
            }
        }
    }

    public static List<CharaData> GetCache() { return caches; }

}
