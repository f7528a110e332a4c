/*
 * Per-character state kept apart from its scene object: id, world position, movement vector and
 * flags. A new instance starts at the given position, not moving, with every flag false.
 */
using UnityEngine;

public class CharaData
{
    public enum State
    {
        Idle = 0,
        Search,
        Move,
        InShop,
        Touch,
        Watering,
        Max,
    }

    public uint Id
    {
        get;
        private set;
    }

    public Vector2 moveVec;
    public bool bAvoid;
    public bool bFront;
    public Vector2 position;
    public bool bBalloon;

    public CharaData( uint _id, Vector2 pos )
    {
        Id = _id;
        position = pos;
        moveVec = Vector2.zero;
        bAvoid = false;
        bFront = false;
        bBalloon = false;

    }
}
