/*
 * Shows a field flower's 3D model matching the growth state of its linked map object. Each
 * LateUpdate maps that state to a local State, and on a change destroys the current model and
 * loads a new asset bundle asynchronously, parenting the instance under this object. While a load
 * is pending, bLoading skips re-evaluation. Open builds the host GameObject and attaches this
 * component.
 */
using UnityEngine;
using Talrora;
using System;

// 畑の花3Dオブジェクト
public class FlowerObject : MonoBehaviour {

	public enum State {
		None,
		Seed,
		Bud,
		Grow,
		Dead,
	}
	
	public MapObject mapObject;
	GameObject flowerModel;
	bool bLoading;

	public State state;
	
	void LateUpdate(){
		
		if( mapObject == null ){
			return;
        }

		if( bLoading ){
			return;
        }
		
		State nextState = State.None;

		if( this.mapObject.state == MapObjectPutList.State.GrowFlower ){
            // Under 20% of the grow time shows the seed model: a rate of 0.1 gives Seed, 0.5 gives
            // Bud.
            if ( this.mapObject.GetTimeRate() < 0.2f ){
				nextState = State.Seed;
            } else {
				nextState = State.Bud;
            }
        } else if ( this.mapObject.state == MapObjectPutList.State.BlowFlower ){
			nextState = State.Grow;
        } else if ( this.mapObject.state == MapObjectPutList.State.DeadFlower ){
			nextState = State.Dead;
        }
		
		// Any other map state leaves None, which reaches the default case, so the old model is
		// removed and nothing is loaded.
		if( state == nextState ){
			// 同じステートなら何もしない
			return;
		}
		state = nextState;
		
		
		// ステートが変わったら現在表示しているモデルを削除して作り直す
		if( flowerModel != null ){
            GameObject.Destroy( flowerModel );
        }
		// The state is already stored, so a failed load is not retried until the state changes
		// again.
		string assetFileName = String.Empty;
		switch( this.state ){
		case State.Seed:
			assetFileName = "0011tane";
			break;
		case State.Bud:
			assetFileName = "0011me";
			break;
		case State.Grow:
			
			// 花のモデルデータの名前は16進数変換
			assetFileName = this.mapObject.putData.flowerId.ToString("X8");
			
			// A flowerId of 255 gives "000000FF".
			break;
		case State.Dead:
			assetFileName = "0011kare";
			break;
		default:
			return;
		}
		
		
		// 3Dモデルの読み込みと生成
		bLoading = true;
		TalroraApp.SharedInstance.MapAssetManager.Load( assetFileName + ClientDefine.AssetBundleExtension, ( bundle, IsError ) => {
			bLoading = false;
			
			if( IsError ){
				return;
			}
			if( bundle == null ){
				return;
			}

			// The component may be destroyed during loading; Unity's overloaded bool test detects
			// that.
			if( !this ){
                return;
            }
            
			flowerModel = GameObject.Instantiate( bundle ) as GameObject;
            flowerModel.transform.parent = this.gameObject.transform;
            flowerModel.transform.localPosition = Vector3.zero;
            flowerModel.transform.localScale = Vector3.one;
            GameObjectUtil.SetLayerRecursively( flowerModel.transform, TalroraDirector.LayerSetting.Game );
        });
    }
	
	public static void Open( Transform parent, MapObject _mapObject ){
        GameObject obj = new GameObject();
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3( 0, 0, 1 );	// 少し浮かす
		obj.layer = TalroraDirector.LayerSetting.Game;
		obj.name = "FlowerObject";
		
		FlowerObject flowerObj = obj.AddComponent( "FlowerObject" ) as FlowerObject; 
		flowerObj.mapObject = _mapObject;
    }
}
