/*
 * Describes moving an object from one grid index to another. It carries a template id, old and new
 * signed indices, a short "way" value and a time. These follow the base request's fields in post
 * text and in the packed array, in one fixed order. ConnectPreprocess also adds one to a shared
 * counter on GameDataManager.TotalInfo whenever that object exists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Ionic.Zlib;

namespace Talrora.Net
{

	public class ReqMoveObject : ReqApiBase
	{
		public ReqMoveObject() : base()
		{
		}

		public override string ApiName { get { return "move_object"; } }
		public override bool IsSync { get { return false; } }

		public uint item_template_id { get; set; }
		public int old_item_index_x_y { get; set; }
		public int new_item_index_x_y { get; set; }
		public short way { get; set; }
		public uint time { get; set; }
		public override bool IsValid()
		{
			if( !base.IsValid() ){ return false; }

			if( !IsValid_uint( this.item_template_id, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }
			if( !IsValid_int( this.old_item_index_x_y, true, Int32.MinValue, Int32.MaxValue ) ){ return false; }
			if( !IsValid_int( this.new_item_index_x_y, true, Int32.MinValue, Int32.MaxValue ) ){ return false; }
			// way is checked against the short range, so the base helper receives short bounds
			// instead of int bounds.
			if( !IsValid_short( this.way, true, Int16.MinValue, Int16.MaxValue ) ){ return false; }
			if( !IsValid_uint( this.time, true, UInt32.MinValue, UInt32.MaxValue ) ){ return false; }

			return true;
		}
		public override string ToPostData()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( base.ToPostData() );
			if( builder.Length > 0 ){ builder.Append("&");}
			builder.Append( "item_template_id=" + item_template_id );
			builder.Append( "&old_item_index_x_y=" + old_item_index_x_y );
			builder.Append( "&new_item_index_x_y=" + new_item_index_x_y );
			// A negative way is written with its minus sign, for example "&way=-1".
			builder.Append( "&way=" + way );
			builder.Append( "&time=" + time );
			return builder.ToString();
		}
		public override object[] Pack()
		{
			List<object> result = new List<object>();
			result.AddRange( base.Pack() );
			result.Add( item_template_id );
			result.Add( old_item_index_x_y );
			result.Add( new_item_index_x_y );
			result.Add( way );
			result.Add( time );
			return result.ToArray();
		}
		/// <summary>
		/// Pack adds way as a boxed short. Reading it back through Convert.ToInt16 also accepts
		/// other numeric types, provided the value fits between -32768 and 32767.
		/// </summary>
		public override void Unpack( object[] obj, ref int __count )
		{
			base.Unpack( obj, ref __count );
			item_template_id = Convert.ToUInt32( obj[ __count++ ] );
			old_item_index_x_y = Convert.ToInt32( obj[ __count++ ] );
			new_item_index_x_y = Convert.ToInt32( obj[ __count++ ] );
			way = Convert.ToInt16( obj[ __count++ ] );
			time = Convert.ToUInt32( obj[ __count++ ] );
		}
		/// <summary>
		/// Records one more buy-object count on the shared TotalInfo. When TotalInfo is null,
		/// nothing is counted and no error is raised.
		/// </summary>
		protected override void ConnectPreprocess() {
			if( GameDataManager.TotalInfo != null ){
				GameDataManager.TotalInfo.AddBuyObjectCount( 1 );
			}
		}
    }

}
