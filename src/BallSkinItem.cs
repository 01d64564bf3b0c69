/*
 * One entry in the ball skin list. Init reads the skin definition and the player's saved progress
 * for one id, then sets the background, icon, progress bar, condition labels, equip icon and
 * whether the collider takes clicks. A locked skin shows a progress bar. An unlocked one accepts
 * clicks, and OnClick broadcasts a selection change and saves the new id. The owning list calls
 * ValueChange when progress data changes, and calls SelectItem or UnSelectItem when the selection
 * moves, so isGet and isSelect stay in step with what is drawn.
 */
using UnityEngine;
using DG.Tweening;

public class BallSkinItem : MonoBehaviour{
	public UISprite mBg;
	public UISprite itemSprite;
	public UISlider processSlider;
	public UILabel introLabel_Type;
	public UILabel introLabel_Condition;
	public GameObject equipIcon;
	public TweenPosition tp;
	public UISprite itemBg;
	
	private readonly Color introLabelTypeUnSelectColor = new Color(101.0f/255, 132.0f/255, 184.0f/255);
	private readonly Color introLabelTypeSelectColor = new Color(134.0f/255, 234.0f/255, 1);

	private string itemBgUnSelectName = "diZuoi" + "02";
	private string itemBgSelectName = "diZuoi" + "01";
	private string mBgSelectName = "xuanQiu_bg_02";
	private string mBgUnselectName = "xuanQiu_bg_01";
	private string mBgUnGetName = "xuanQiu_bg_03";

	private readonly Color itemSpriteGetColor = new Color(24 / 255f, 25f / 255, 46 / 255f);

	private bool isGet;
	public bool IsGet{get{return isGet;}}
	/// <summary>
	/// Indexed by the skin's first condition value minus one, so condition values 1 to 4 map to
	/// these four entries.
	/// </summary>
	private Color[] conditionColor = new Color[]{
		new Color((float)246 / 255, (float)127 / 255, 0),
		new Color(0, (float)165 / 255, (float)237 / 255),
		new Color((float)12 / 255, (float)167 / 255, 0),
		new Color(0, (float)165 / 255, (float)237 / 255),
	};
	private int id;
	private bool isSelect;
	public void Init(int ballID){
		BallSkin bs = DataManager.GetBallSkinByID(ballID);

		BallData bd = PlayerPrefsManger.GetBallData(ballID);
		int ballSelectID = PlayerPrefsManger.GetBallID;

		id = ballID;

		isGet = bd.isCompleted;

		// The selected look wins over everything, then unlocked, then locked.
		mBg.spriteName = id == ballSelectID ? mBgSelectName : isGet ? mBgUnselectName : mBgUnGetName;

		if (id == ballSelectID) {
			// The selected item is placed at the tween's end position at once, so it shows raised
			// without playing the tween.
			tp.transform.localPosition = tp.to;
		}

		itemSprite.spriteName = bs.icon;
		MathUtilt.MakeSpritePrefect(itemSprite,70);
		itemSprite.alpha = isGet ? 1 : 0.85f;
		
		NGUITools.SetActive(processSlider.gameObject, !isGet);
		if (!isGet) {
			// The float cast avoids integer division; for example, process 3 against a target
			// value of 10 gives 0.3.
			processSlider.value = (float)bd.process / bs.value;
		}

		// The description holds two parts split on '|': type text first, then condition text; it
		// needs at least one separator or tmpStr[1] throws.
		string[] tmpStr = bs.desc.Split(sep);
		introLabel_Type.text = tmpStr[0];
		introLabel_Type.color = conditionColor[(int)bs.GetConditions()[0] - 1];
		introLabel_Condition.text = tmpStr[1];
		introLabel_Condition.color = conditionColor[(int)bs.GetConditions()[0] - 1];

		// Locked items get no collider, so OnClick never reaches them.
		collider.enabled = isGet;

		isSelect = ballSelectID == id;
		NGUITools.SetActive(equipIcon, isSelect);
		itemBg.spriteName = isGet ? itemBgSelectName : itemBgUnSelectName;
	}
	
	private char[] sep = {'|'};
	public void OnClick(){
		// The broadcast goes out before the new id is saved, so listeners still read the previous
		// selection from PlayerPrefsManger.GetBallID.
		if(isGet){
		 	if(!isSelect){
				MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button,false);
				Messenger.Broadcast<int>("Messenger_ChangeSelectBall",id);
				PlayerPrefsManger.SetBallID(id);
			}
		}
	}

	public void ValueChange(int ballID,BallData ballData){
		// Acts only for this item's id and only when the data reports completion.
		if(id==ballID){
			if(ballData.isCompleted){
				GetItem();
			}
		}
	}
	
	public void Hide(){
	}

	/// <summary>
	/// Switches the entry to the unlocked but unselected look, matching what Init sets for an owned
	/// skin.
	/// </summary>
	void GetItem(){
		isGet = true;
		mBg.spriteName = mBgUnselectName;
		NGUITools.SetActive(processSlider.gameObject,false);
		itemSprite.alpha = 1;
		collider.enabled = true;
		itemBg.spriteName = itemBgSelectName;
	}

	public void SelectItem(){
		isSelect = true;
		mBg.spriteName = mBgSelectName;
		NGUITools.SetActive(equipIcon,true);
		// Disabling, resetting and re-enabling restarts the tween from its start even if it is
		// already running.
		tp.enabled = false;
		tp.ResetToBeginning();
		tp.enabled = true;
		tp.Play();
    FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_SelectBall, id.ToString());
	}
	
	public void UnSelectItem(){
		isSelect = false;
		mBg.spriteName = mBgUnselectName;
		NGUITools.SetActive(equipIcon,false);
		// The tween is reset and left disabled, so the item sits back at the start position.
		tp.enabled = false;
		tp.ResetToBeginning();
	}
}
