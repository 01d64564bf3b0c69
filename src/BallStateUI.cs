/*
 * A panel for one ball skin's icon, description and progress shown as "process/value". Init
 * subscribes to the broadcast that opens the panel for an id. InitUI then subscribes to progress
 * updates, and ClickOKBtn removes that subscription before asking the queue to hide.
 */
using UnityEngine;

public class BallStateUI : UIFrame.BaseUI{
	private int currID;
	public UISprite ballUISprite;
	public UILabel desc;
	public UILabel process;

	public override void Init(){
		base.Init();
		Messenger.AddListener<int>("Messenger_InitBallState",InitUI);
	}
	
	public override void Hide(){
		base.Hide();
		Messenger.RemoveListener<int>("Messenger_InitBallState",InitUI);
	}

	public void InitUI(int id){
		currID = id;
		BallSkin bs = DataManager.GetBallSkinByID(id);
		BallData bd = PlayerPrefsManger.GetBallData(id);

		ballUISprite.spriteName = bs.icon;
		desc.text = bs.desc;
		process.text = bd.process + "/" + bs.value;

		// This subscription is removed in ClickOKBtn, not in Hide, so each InitUI is paired with
		// an OK click.
		Messenger.AddListener<int,BallData>("Messenger_BallSkinDataChange",ValueChange);
	}

	void ValueChange(int id,BallData ballData){
		// Updates for other skins are ignored.
		if(currID != id)return;
		process.text = ballData.process + "/" + DataManager.GetBallSkinByID(id).value;
	}

	public void ClickOKBtn(){
		MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button,false);
		Messenger.RemoveListener<int,BallData>("Messenger_BallSkinDataChange",ValueChange);
		Messenger.Broadcast("Messenger_HideQueue");
	}
}
