/*
 * Picks and instantiates one of two invitation prefabs based on the cached invite info, then
 * passes the new FriendInvitation its ID and type.
 */
using UnityEngine;
using FriendInvitation_INVITATION_TYPE = FriendInvitation.INVITATION_TYPE;

public class FriendInvitationRoot : MonoBehaviour
{
	public GameObject prefabFriendList_Invitation;
	public GameObject prefabFriendList_Invitation2;

	private void Awake()
	{
		GameObject prefab = null;
		string invitationId = string.Empty;
		FriendInvitation_INVITATION_TYPE type = FriendInvitation_INVITATION_TYPE.NORMAL;

		var recv = Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get( Talrora.Net.ServerClassCode.roc_invite_info ) as Talrora.Net.roc_invite_info;

		if( recv != null ) {
			// Only invite_flag 1 gives SPECIAL. A missing cache entry leaves NORMAL, so
			// recv.invite_code is read only when recv is non-null.
			type = ( recv.invite_flag == 1 ) ? FriendInvitation_INVITATION_TYPE.SPECIAL : FriendInvitation_INVITATION_TYPE.NORMAL;
		}

		switch( type )
		{
		case FriendInvitation_INVITATION_TYPE.NORMAL:
			prefab = Instantiate(prefabFriendList_Invitation) as GameObject;
			invitationId = string.Empty;
			break;
		case FriendInvitation_INVITATION_TYPE.SPECIAL:
			prefab = Instantiate(prefabFriendList_Invitation2) as GameObject;
			invitationId = recv.invite_code;
			break;
		}

		// Init runs inside this Awake, before the new instance's Start.
		var script = prefab.GetComponent<FriendInvitation>();
		script.Init( invitationId , type );
	}
}
