/*
 * The ball skin screen. Init spawns one pooled BallSkinItem per skin id in the data dictionary,
 * counts unlocked ones for an "unlocked/total" label, subscribes to selection and progress
 * broadcasts and shows a banner ad. Hide undoes these steps: it unsubscribes, returns items to the
 * pool, clears the dictionary and hides the banner. SelectBall and ValueChange look items up in
 * that id-keyed dictionary.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class BallUI : UIFrame.BaseUI{
	public UIGrid uiGrid;
	public UIScrollView uiScrollView;
	public UILabel process;

	int currBallCount = 0;
	Dictionary<int,BallSkinItem> ballSkinItemsDic = new Dictionary<int, BallSkinItem>();

	public override void Init(){
		base.Init();

		// The count restarts because every Init builds the items again.
		currBallCount = 0;
		
		SpawnItems();

		Messenger.AddListener<int>("Messenger_ChangeSelectBall",SelectBall);
		Messenger.AddListener<int,BallData>("Messenger_BallSkinDataChange",ValueChange);
		uiScrollView.ResetPosition();
		
		MSingleton<AdsController>.Instance.ShowBanner();
	}
	
	public override void Hide(){
		base.Hide();

		Messenger.RemoveListener<int>("Messenger_ChangeSelectBall",SelectBall);
		Messenger.RemoveListener<int,BallData>("Messenger_BallSkinDataChange",ValueChange);

		DespawnItems();
		ballSkinItemsDic.Clear();
		MSingleton<AdsController>.Instance.HideBanner();
	}
	public override void Freeze(){
	}

	void SpawnItems(){
    Dictionary<int,BallSkin> ballSkinDataDict = DataManager.GetBallSkinDataDict();
    foreach(int item in ballSkinDataDict.Keys){
      // Ids that already have an item are skipped, so none is spawned twice.
      if(ballSkinItemsDic.ContainsKey(item))
      {
        continue;
      }
      
      Transform tran = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/BallSkinsItem","Pool_UI");
      tran.SetParent(uiGrid.transform);
      // A pooled instance may keep the transform of its last use, so position, rotation and scale
      // are reset after parenting.
      tran.localPosition = Vector3.zero;
      tran.localRotation = Quaternion.identity;
      tran.localScale = Vector3.one;
      BallSkinItem ballItem = tran.GetComponent<BallSkinItem>();
      ballItem.Init(item);
      ballSkinItemsDic.Add(item,ballItem);
      
      if(ballItem.IsGet)currBallCount++;
    }

		uiGrid.Reposition();

		uiScrollView.gameObject.SetActive(false);
		uiScrollView.gameObject.SetActive(true);
		
		uiScrollView.ResetPosition();
		UpdateProcessLabel();
	}
	
	void DespawnItems(){
		foreach(var item in ballSkinItemsDic){
			item.Value.Hide();
			// Items go back to the pool here, but the dictionary keeps its entries until Hide
			// clears it after this loop.
			PoolManager.Pools["Pool_UI"].Despawn(item.Value.transform,true);
		}
	}

	void ValueChange(int id,BallData ballData){
		if(ballSkinItemsDic.ContainsKey(id) ){
			// Only locked items are forwarded, and the count rises once, when an item flips to
			// unlocked; for example, 5/12 becomes 6/12.
			if(!ballSkinItemsDic[id].IsGet){
				ballSkinItemsDic[id].ValueChange(id,ballData);
				if(ballSkinItemsDic[id].IsGet){
					currBallCount++;
					UpdateProcessLabel();
				}
			}
			
		}
	}

	public void ClickHideBtn(){
		MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button,false);
		// Hiding is deferred to the transition, which calls HideWindow when the screen is fully
		// black.
		MSingleton<BlackMaskTransit>.Instance.StartCor(HideWindow);
		MSingleton<AdsController>.Instance.HideBanner();
    FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "BallUIBack");
	}

	void HideWindow(){
		Messenger.Broadcast("Messenger_HideWindow");
	}

	void SelectBall(int id){
		// This runs from the broadcast in BallSkinItem.OnClick before the new id is saved, so
		// GetBallID still returns the previous choice; both ids must have items in the dictionary.
		int preID = PlayerPrefsManger.GetBallID;
		ballSkinItemsDic[preID].UnSelectItem();
		ballSkinItemsDic[id].SelectItem();
	}

	void UpdateProcessLabel(){
		// The NGUI colour markup tints only the unlocked count; for example, 3 of 10 shows as
		// "3/10" with the 3 coloured.
		process.text = "[86eaff]" + currBallCount + "[-]" + "/" + ballSkinItemsDic.Count;
	}
}
