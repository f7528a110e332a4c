/*
 * Defines the "character_tap_bonus" request, which carries a bonus id and a time, both checked
 * over the full UInt32 range. Fields are posted, packed and unpacked after the base's data in one
 * order. ConnectPreprocess looks up the bonus in the item template tables and adds its money to
 * GameDataManager.TotalInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Talrora.Net
{
	public class ReqCharacterTapBonus : ReqApiBase
	{
		public ReqCharacterTapBonus()
            : base()
		{
		}

		public override string ApiName
		{
			get { return "character_tap_bonus"; }
		}

		public override bool IsSync
		{
			get { return false; }
		}

		// field list
		public UInt32 bonus_id
		{
			get;
			set;
		}

		public UInt32 time
		{
			get;
			set;
		}

		public override bool IsValid()
		{
			if( !base.IsValid() )
			{
				return false;
			}

			// bonus_id valid. 
			if( !IsValid_uint( bonus_id, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			// time valid. 
			if( !IsValid_uint( time, true, ( UInt32 )0, UInt32.MaxValue ) )
			{
				return false;
			}

			return true;
		}

		public override string ToPostData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( base.ToPostData() );

			// doing it this way so we can easily copy the list of arguments.
			if( sb.Length > 0 )
			{
				sb.Append( "&" );
			}
			// bonus_id
			sb.Append( "bonus_id=" + bonus_id );

			// time
			sb.Append( "&time=" + time );

			
			return sb.ToString();

		}

		public override object[] Pack()
		{
			List< object > data = new List< object >();

			data.AddRange( base.Pack() );
			
			// bonus_id
			{
				data.Add( bonus_id );
			}

			// time
			{
				data.Add( time );
			}

			return data.ToArray();
		}

		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			
			// bonus_id
			{
				// The value is read at the position that base.Unpack left; a null slot gives 0.
				bonus_id = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

			// time
			{
				time = System.Convert.ToUInt32( obj[ __count++ ] );
    			
			}

		}

		/// <summary>
		/// Leaves TotalInfo untouched if TotalInfo, the app instance, the bonus table or the entry
		/// is missing, or if the entry's get_money is not positive.
		/// </summary>
		protected override void ConnectPreprocess()
		{
			if( GameDataManager.TotalInfo != null && TalroraApp.SharedInstance != null )
			{
				tm_character_tap_bonus_info bonusInfoList = TalroraApp.SharedInstance.ItemTemplateManager.Get< tm_character_tap_bonus_info >();
				
				if( bonusInfoList != null )
				{
					// The cast runs unchecked, so a bonus_id above Int32.MaxValue becomes a
					// negative key; a bonus_id of 3 looks up entry 3.
					tm_character_tap_bonus_info_list info = bonusInfoList.Get( ( int )bonus_id );
					
					if( info != null && info.get_money > 0 )
					{
						GameDataManager.TotalInfo.AddCharacterTapMoney( info.get_money );
					}
				}
			}
		}
	}
}
