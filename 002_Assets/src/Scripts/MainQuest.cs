/*
 * Plays a scripted main-quest scene built from a text asset whose name matches the quest path
 * passed in scene options. Go marks the quest as shown, saves, fades out and loads the quest scene
 * with that path and a follow-up scene; OnLevelWasLoaded reads them back and Start calls
 * QuestStart. QuestPlay runs the script line by line and dispatches each command to a coroutine or
 * method; blocking commands are waited on, while CharaMove and CharaAnime run alongside the next
 * lines. Characters live in the static charaObject slots, and the fade helpers share the static
 * bFade flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using Talrora;
using MeldavelMC.Unity;

public class MainQuest : MonoBehaviour
{
    public TextAsset[] questText;   //アセットリスト
    public GameObject[] effectList;   //エフェクトリスト
    public GameObject[] messagePrefab;
    public AnimationClip animeOpenDoor;
    public AnimationClip animeOpenCamera;

    /// <summary>
    /// Slots filled by CharaOpen and read by the move and animation commands; QuestStart
    /// reallocates it with CharaObjectMAX entries, so script indexes run from 0 to 7.
    /// </summary>
    public static GameObject[] charaObject;

    public const int CharaObjectMAX = 8;
    GameObject cameraMenu;
    string questPath;
    string nextScene;
    /// <summary>
    /// Set before each fade starts and cleared by the fade callback; the waiting coroutines poll it
    /// each frame.
    /// </summary>
    static bool bFade;

    GameObject messageWindow;
    /// <summary>
    /// Stays true while a message waits for a tap; OnMessageWindow clears it.
    /// </summary>
    bool bMessage;

    /// <summary>
    /// Set by FunctionMessage and cleared by FunctionWindowClose, so a tap arriving after the
    /// window is gone does not use the destroyed label.
    /// </summary>
    TypewriterEffectSys sysLabel;

    /// <summary>
    /// Uses the current main quest id from game data.
    /// </summary>
    public static bool IsShow()
    {
        int quest_id   = GameDataManager.QuestList.GetMainQuestId();
        return IsShow( quest_id );
    }

    public static bool IsShow( int quest_id )
    {
        // Ids of zero or below never show a production; otherwise it shows only until Go has
        // recorded it as shown.
        if( quest_id <= 0 ) return false;
        return !SaveDataManager.SaveData.questList.IsShowProduction( quest_id );
    }

    public static void Go( string nextScene )
    {
        int quest_id    = GameDataManager.QuestList.GetMainQuestId();
        Go( quest_id, nextScene );
    }

    public static void Go( int quest_id, string nextScene )
    {
        // Recording and saving before the fade means IsShow returns false for this quest from now
        // on, even if the scene load is interrupted.
        SaveDataManager.SaveData.questList.SetShowProduction( quest_id );
        SaveDataManager.Save();

        // Input stays off through the fade; Start turns it back on in the quest scene.
        UICamera.allowInput = false;
        Fade.SharedInstance.Out( 0.5f, () =>
        {
            Hashtable options   = new Hashtable();
            // The path is the id as eight uppercase hex digits, e.g. 255 becomes "000000FF", and
            // QuestStart looks for a text asset with exactly that name.
            options[ "Path" ]       = quest_id.ToString( "X8" );
            options[ "NextScene" ]  = nextScene;
            options[ "IsPush" ]     = false;
            TalroraApp.SharedInstance.SceneManager.GoToScene( "Scene_MainQuest", options );
        });
    }

	void OnLevelWasLoaded( int level )
	{
		// QuestStart depends on questPath and nextScene having been read from these options.
		Hashtable options   = TalroraApp.SharedInstance.SceneManager.sceneOptions;
		questPath       =(string)options[ "Path" ];
		nextScene       =(string)options[ "NextScene" ];
	}
	
	void Start()
    {
		TutorialCompletion.topScene=TutorialCompletion.SceneID.MainQuest;
        cameraMenu      = GameObject.Find("Camera (Default)");
        QuestStart();
        // Fade can be absent, so the fade-in is skipped rather than failing; input is enabled
        // either way.
        if( Fade.SharedInstance != null ) Fade.SharedInstance.In( 0.1f );
        UICamera.allowInput = true;
    }

    //読み込みコマンド
    public void QuestStart()
    {
        // Clears the character slots left over from any earlier run.
        charaObject = new GameObject[CharaObjectMAX];
        int i = 0;
        for(; i < questText.Length; i++)
        {
            string valName = questText[i].name;
            if(valName != questPath)continue;
            base.StartCoroutine( QuestPlay(QuestEncoding(questText[i].text)) );
            break;
        }

        // No asset name matched the path, so the scene ends at once and moves on to nextScene.
        if(i == questText.Length )
        {
            Destroy();
        }
    }

    // エンコード調整
    // UTF-8-BOMな場合はBOMをはずす
    public string QuestEncoding(string str)
    {
        // The encoder is built without a BOM, so any BOM in the result comes only from the asset
        // text itself.
        UTF8Encoding enc    = new UTF8Encoding( false );
        byte[] bytes        = enc.GetBytes( str );

        int addr = 0;
        // Checks the three UTF-8 BOM bytes in order and sets addr to 3 only if all of them match;
        // otherwise the bytes are copied unchanged.
        if( bytes [ 0] != 0xef ) {}
        else if( bytes[1] != 0xbb ) {}
        else if( bytes[2] != 0xbf ) {}
        else
        {
            addr    = 3;
        }


        byte[] dest = new byte[bytes.Length - addr];
        for(int i = addr; i < bytes.Length; i++)
        {
            dest[i-addr]    = bytes[i];
        }

        return enc.GetString(dest);
    }

    public void Destroy()
    {
        // Input is disabled before the object is destroyed and the next scene loads.
        UICamera.allowInput = false;
        UnityEngine.Object.Destroy(base.gameObject);
        TalroraApp.SharedInstance.SceneManager.GoToScene( nextScene, null );
    }

    //読み込みコマンド
    IEnumerator QuestPlay(string quest)
    {
        // Each line is one command. Tokens are split on spaces, commas, tabs and carriage returns,
        // so "CharaMove,0,100,200,1.5" yields index 0, target (100,200) and 1.5 seconds. Missing
        // arguments are not checked.
        string[]questList = quest.Split('\n');
        for(int i = 0; i < questList.Length; i++)
        {
            char[] delim = {' ', ',', '\t', '\n', '\r'};
            string[]command = questList[i].Split(delim, StringSplitOptions.RemoveEmptyEntries);
			//空のとき
			if(command.Length == 0)continue;

            //-----------------------------------------------------------
            //命令
            //-----------------------------------------------------------

            //CharaOpen[ 0:設定先 1:ファイル名]
            if(command[0] == "CharaOpen")
            {
                //指定分処理する
                yield return base.StartCoroutine( FunctionCharaOpen( command[1], command[2] ) );
            }
            //CharaMove[ 0:設定先 1:x  2:y  3:秒 ]
            else if(command[0] == "CharaMove")
            {
                // Not yielded, so the move runs while later lines execute; a following Wait can be
                // used to let it finish.
                base.StartCoroutine( FunctionCharaMove( command[1], command[2], command[3], command[4] ) );
            }
            //CharaAnime[ 0:設定先 1:アニメルート名 2:繰り返し :atcive ]
            else if(command[0] == "CharaAnime")
            {
                // Runs at once without waiting.
                FunctionCharaAnime(command[1], command[2]);
            }
            //CharaAnimeSync[ 0:設定先 1:アニメルート名 2:繰り返し :atcive ]
            else if(command[0] == "CharaAnimeSync")
            {
                yield return base.StartCoroutine( FunctionCharaAnimeSync(command[1], command[2]) );
            }
            else if(command[0] == "WindowOpen")
            {
                yield return base.StartCoroutine( FunctionWindowOpen( command[1] ) );
            }
            else if(command[0] == "WindowClose")
            {
                yield return base.StartCoroutine( FunctionWindowClose() );
            }
            //EffectPlay[ 0:エフェクトリスト番号 1:x座標 2:y座標]
            else if(command[0] == "EffectPlay")
            {
                yield return base.StartCoroutine( FunctionEffectPlay(command[1], command[2], command[3], command[4])  );
            }
            else if(command[0] == "Message")
            {
                yield return base.StartCoroutine( FunctionMessage( command[1] ) );
            }
            //Wait[ 0:秒数]
            else if(command[0] == "Wait")
            {
                yield return base.StartCoroutine ( FunctionWait( command[1] ) );
            }
            else if(command[0] == "FadeIN")
            {
                yield return base.StartCoroutine ( FunctionFadeIN( command[1] ) );
            }
            else if(command[0] == "FadeOUT")
            {
                yield return base.StartCoroutine ( FunctionFadeOUT( command[1] ) );
            }
            //Exit[]
            else if(command[0] == "Exit"){
                // Exit plays the closing animation and fade, but the loop continues afterwards and
                // any remaining lines still run before Destroy.
                yield return base.StartCoroutine( FunctionSceneEnd() );
            }
            else
            {
                // Unknown commands are logged and skipped; the script carries on.
                MCDebug.LogError("ErrorCommand:" + command[0]);
            }
        }
        // Reached when the script runs out, which sends control to nextScene.
        Destroy();
    }

    IEnumerator FunctionSceneEnd()
    {
        // The door clip is added at run time and blended in to full weight with no fade time.
        Animation dorAnime   =  transform.Find("QuestEv").GetComponent<Animation>();

        dorAnime.AddClip( animeOpenDoor, animeOpenDoor.name );
        dorAnime.Blend("QuestEv_Open_Door", 1.0f, 0.0f);

        // A temporary Animation component drives the camera clip and is removed once the fade has
        // finished.
        Animation camAnime   = cameraMenu.gameObject.AddComponent<Animation>();
        camAnime.AddClip( animeOpenCamera, animeOpenCamera.name );
        camAnime.Play("QuestEv_Open_Cam");

        // Shares the static flag with the fade commands; the loop below waits for the one-second
        // fade-out callback.
        bFade = true;
        Fade.SharedInstance.Out( 1.0f, () => {
            bFade   = false;
        });

        while (bFade )
        {
            yield return null;
        }
        Camera cam = cameraMenu.GetComponent<Camera>();
        // Orthographic size is half the visible height, so this fits the screen height again after
        // the camera animation.
        cam.orthographicSize = (MCCameraResizer2D.ScreenSize.y / 2.0f);

        UnityEngine.Object.Destroy(camAnime);
    }

    IEnumerator FunctionWait(string val)
    {
        // The argument is a number of seconds, e.g. "0.5".
        yield return new WaitForSeconds( float.Parse( val ) );
    }

    IEnumerator FunctionFadeIN(string val)
    {
        // The argument is the fade duration in seconds; the coroutine finishes only once the fade
        // callback has run.
        bFade = true;
        Fade.SharedInstance.In( float.Parse( val ),() => {
            bFade = false;
        });

        while( bFade )
        {
            yield return null;
        }   
    }

    IEnumerator FunctionFadeOUT(string val)
    {
        bFade = true;
        Fade.SharedInstance.Out( float.Parse( val ),() => {
             bFade = false;
        } );

        while( bFade )
        {
            yield return null;
        }   
    }

    private IEnumerator FunctionWindowOpen( string reg0)
    {
        if(messageWindow != null)yield return null;
        
        // The argument selects an entry in messagePrefab, and the window is centred on this
        // object.
        messageWindow               = ( GameObject.Instantiate( messagePrefab[ int.Parse ( reg0 ) ] )as GameObject);
        messageWindow.transform.parent = transform;
        messageWindow.transform.localPosition = Vector3.zero;

        // A screen-sized collider placed in front at z -200 catches taps anywhere, and
        // UIButtonMessage forwards each one to OnMessageWindow.
        BoxCollider collider        = messageWindow.AddComponent<BoxCollider>();
        collider.center             = new Vector3( 0.0f,0.0f,-200.0f);
        collider.size               = new Vector3(  MCCameraResizer2D.ScreenSize.x,MCCameraResizer2D.ScreenSize.y, 0.0f);
        UIButtonMessage msg         = messageWindow.AddComponent<UIButtonMessage>();
        msg.target                  = gameObject;       
        msg.functionName            = "OnMessageWindow";

        UISysFontLabel sysLabel     = messageWindow.transform.Find("anm/Moko4/Label_QuestEv").GetComponent<UISysFontLabel>();
        // Starts empty; FunctionMessage fills the text later through the TypewriterEffectSys on
        // the same node.
        sysLabel.Text               = string.Empty;

        Animation anm               = messageWindow.transform.Find("anm").GetComponent<Animation>();
        anm.Play("QuestEv_Balloon_In");
        // Waits until the intro finishes before switching to the looping balloon animation, so
        // WindowOpen returns with the window fully shown.
        while ( anm.IsPlaying("QuestEv_Balloon_In") )
        {
            yield return null;
        }
        anm.Play("QuestEv_Ballone_Loop");
    }

    IEnumerator FunctionWindowClose()
    {
        // Closing with no window open does nothing.
        if( messageWindow == null )yield break;
        
        Animation anm   = messageWindow.transform.Find("anm").GetComponent<Animation>();
        anm.Play("QuestEv_Balloon_Out");

        while ( anm.IsPlaying("QuestEv_Balloon_Out") )
        {
            yield return null;
        }
        sysLabel    = null;
        UnityEngine.Object.Destroy(messageWindow);
    }

    IEnumerator FunctionMessage( string key )
    {
        // Needs a window opened by WindowOpen, because the label is looked up inside
        // messageWindow. The key is resolved through Localization before typing starts.
        sysLabel            = messageWindow.transform.Find("anm/Moko4/Label_QuestEv").GetComponent<TypewriterEffectSys>();
        sysLabel.SetText( Localization.instance.Get( key ) );
        bMessage            = true;

        while ( bMessage ) 
        {
            yield return null;
        }
        // Ensures the full text is shown once the player moves on.
        sysLabel.EndText();
    }

    /// <summary>
    /// The first tap while text is still typing shows the whole message; the next tap ends the wait
    /// in FunctionMessage.
    /// </summary>
    void OnMessageWindow()
    {
        if( sysLabel != null && sysLabel.isPlaying )
        {
            sysLabel.EndText();
        }
        else
        {
            bMessage            = false;
        }
    }

    //命令コマンド パラメータ付き　続き
    IEnumerator FunctionCharaOpen( string cmd0,string cmd1 )
    {
        int index                   = int.Parse(cmd0);
        bool bWaiting               = true;

        // The callback may run later, so the coroutine polls bWaiting. On error or a null bundle
        // the flag is still cleared, leaving the slot empty.
        TalroraApp.SharedInstance.CharaAssetManager.Load(cmd1 + ClientDefine.AssetBundleExtension,(UnityEngine.Object bundle,bool IsError) => {
            if( IsError || bundle == null ){ bWaiting = false; return; }

            GameObject charaObj     = (GameObject)GameObject.Instantiate( bundle );
            charaObj.transform.parent = transform;
            charaObj.transform.localPosition = Vector3.zero;
            // Characters are scaled 3x on x and y and put on layer 0 under this object.
            charaObj.transform.localScale = new Vector3(3.0f,3.0f,1.0f);
            charaObj.layer          = 0 ;

            // All child animation roots start hidden; CharaAnime or CharaAnimeSync later shows the
            // one it names.
            foreach(Transform obj in charaObj.transform)
            {
                obj.gameObject.SetActive(false);
            }
            charaObject[index]          = charaObj;

            bWaiting                    = false;
        });

        while( bWaiting )
        {
            yield return null;
        }
    }

    IEnumerator FunctionCharaMove( string cmd0, string cmd1,string cmd2,string cmd3 )
    {
        // Arguments are slot index, target x and y as integers, and duration in seconds; the start
        // is the current local position.
        int index       = int.Parse(cmd0);

        float sx        = charaObject[index].transform.localPosition.x;
        float sy        = charaObject[index].transform.localPosition.y;

        int ex          = int.Parse(cmd1);
        int ey          = int.Parse(cmd2);

        float end       = float.Parse(cmd3);


        //  現状の時間を取得
        float starttime = Time.time;

        // 確定時間を取得
        float endtime = Time.time + end;

        // Linear interpolation by elapsed time. E.g. from x 0 to 100 over 2 s, at 0.5 s the rate
        // is 0.25 and x is 25. The z coordinate is always set to -100.
        while(Time.time < endtime)
        {
            float now       = Time.time - starttime;
            float rate      = now / end;

            float x         = sx + (((float)ex - sx) * rate);
            float y         = sy + (((float)ey - sy) * rate);
            charaObject[index].transform.localPosition = new Vector3(x,y,-100.0f);

            yield return null;
        }
        // The loop can stop short of the target, so the final position is set exactly.
        charaObject[index].transform.localPosition = new Vector3((float)ex,(float)ey,-100.0f);
    }

        //CharaAnime[ 0:設定先 1:アニメルート名 2:繰り返し :atcive ]
    void FunctionCharaAnime(string cmd0, string cmd1)
    {

        int index                = int.Parse(cmd0);
        // Only the child whose name equals cmd1 is shown, with its animation set to loop; all its
        // siblings are hidden.
        foreach (Transform trans in charaObject[index].transform)
        {
            //file name check
            if( trans.gameObject.name == cmd1 )
            {
                trans.gameObject.SetActive( true );

                Animation anm    = trans.gameObject.GetComponent<Animation>();
                if( anm != null )
                {
                    anm.wrapMode = WrapMode.Loop;
                }
            }
            else
            {
                trans.gameObject.SetActive( false );
            }
        }
    }

    //CharaAnimeSync[ 0:設定先 1:アニメルート名 2:繰り返し :atcive ]
    IEnumerator FunctionCharaAnimeSync( string cmd0, string cmd1 )
    {
        int index                   = int.Parse(cmd0);
        
        Animation anm               = null;
        // Same selection as FunctionCharaAnime, but the clip plays once and the coroutine waits
        // until it stops. If no child matches, it returns at once.
        foreach (Transform trans in charaObject[index].transform)
        {
            //file name check
            if( trans.gameObject.name == cmd1 )
            {
                trans.gameObject.SetActive( true );

                anm         = trans.gameObject.GetComponent<Animation>();
                if( anm != null )
                {
                    anm.wrapMode    = WrapMode.Once;
                }
            }
            else
            {
                trans.gameObject.SetActive( false );
            }
        }

        if( anm != null )
        {
            while ( anm.isPlaying )
            {
                yield return null;
            }
        }
    }

    //エフェクト
    IEnumerator FunctionEffectPlay( string reg0, string reg1, string reg2, string reg3 )
    {
        // A holder object places the effect at x and y with z -500; reg3 becomes the x scale, so
        // -1 mirrors the effect horizontally.
        GameObject body             = new GameObject();
        body.transform.parent       = transform;
        body.transform.localPosition= new Vector3(int.Parse(reg1),int.Parse(reg2),-500.0f);
        body.transform.localScale   = new Vector3(int.Parse(reg3),1.0f,1.0f);
        
        GameObject effect           = GameObject.Instantiate( effectList[ int.Parse( reg0 ) ] ) as GameObject;
        effect.transform.parent     = body.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;

        Animation anm               = effect.GetComponent<Animation>();
        // Assumes the effect prefab has an Animation component; the holder, and the effect with
        // it, is destroyed when playback ends.
        while ( anm.isPlaying )
        {
            yield return null;
        }
        UnityEngine.Object.Destroy( body );
    }
}
