/*
 * Builds a column of stave cylinders under a shared parent, spaced 9 units apart vertically and
 * taken from Pool_Note. It keeps them level with the current platform height minus 15. On each
 * MoveCylinders call, it adds cylinders below as needed and trims older ones to two. It picks a
 * note to flash with colour and scale, and spins and lifts the parent briefly. cylinders and
 * staveEntities are parallel lists ordered from highest (oldest) to lowest (newest).
 * changeColorMats tracks renderers mid-flash so DespawnAllCylinders can restore them. Everything
 * is skipped in Endless mode or when isShowStaveNote is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
/// <summary>
/// 音阶管理器
/// </summary>
public class StaveController : MSingleton<StaveController> {

	public Transform parent;
	private Vector3 oriPos;
	public Material mat;
	public Material beMat;

	public bool isShowStaveNote = false;

	private List<Transform> cylinders=new List<Transform>();
	private List<StaveEntity> staveEntities=new List<StaveEntity>();
	private List<Renderer> changeColorMats=new List<Renderer>();

	public Color noteColor=Color.yellow;
	public string shaderColorName="_Color";

	public bool isShowFew=true;


	private float currPlatformOffset=-15;

	void Awake () {
		base.Awake();
		// Cylinders are placed under this object when no parent is assigned.
		if(parent==null)
			parent=transform;
		// Raises both materials to render queue 3300, past 3000, so the notes draw later than
		// geometry in the queues before it.
		if(mat.renderQueue<=3000)
			mat.renderQueue=3300;
		if(beMat.renderQueue<=3000)
			beMat.renderQueue=3300;

	}

	public void BornCylinders(Transform cylinderTrans)
	{
		if(GameController.CurrGameType==GameType.Endless || !isShowStaveNote)
			return;
		// In isShowFew mode, nothing is added once the newest cylinder is already more than 1 unit
		// below the target height.
		if(isShowFew && cylinders.Count!=0 )
			if(PlatformManager.GetCurrPlatformPos().y+currPlatformOffset-cylinders[cylinders.Count-1].position.y>1)
				return;
		// This call adds a cylinder only while there are at most two, so it never builds more than
		// three.
		if(cylinders.Count>2)
			return;
		Transform go=PoolController.Instance.SpawnItem(GetStaveCylinderName(),"Pool_Note");
		
		go.parent=parent;
		go.localScale=Vector3.one;
		// The first cylinder sits 9 units above the given transform. Each later one sits 9 below
		// the newest. For example, starting at y = 0 gives 9, then 0, then −9.
		if(cylinders.Count==0)
			go.position=cylinderTrans.position+Vector3.up*9;
		else
			go.position=cylinders[cylinders.Count-1].position+Vector3.down*9;
		go.rotation=cylinderTrans.rotation;
		cylinders.Add(go);

		oriPos=cylinders[0].position;
		staveEntities.Add(go.GetComponent<StaveEntity>());
	}

	string GetStaveCylinderName()
	{
		// Range(0,4) returns 0 to 3, so each of the four prefabs is equally likely.
		int index= UnityEngine.Random.Range(0,4);
		if(index==0)
			return "PoolManager/Note/cylinder_stave";
		if(index==1)
			return "PoolManager/Note/cylinder_stave1";
		if(index==2)
			return "PoolManager/Note/cylinder_stave2";
		return "PoolManager/Note/cylinder_stave3";
	}

	/// <summary>
	/// The order matters. New cylinders are added first, so that trimming and the note search work
	/// on an up-to-date list. The rotation coroutine is restarted so each call starts a fresh spin.
	/// </summary>
	public void MoveCylinders()
	{
		if(GameController.CurrGameType==GameType.Endless || !isShowStaveNote)
			return;
		if(isShowFew)
			CheckBornNew();
		DespawnTooHigh();

		FindLightNote();
		StopCoroutine("RotateCor");
		StartCoroutine("RotateCor");
	}

	/// <summary>
	/// Removes the oldest (highest) cylinder repeatedly until two remain, keeping the parallel
	/// lists aligned.
	/// </summary>
	void DespawnTooHigh(){
		if(cylinders.Count>2)
		{
			Transform t= cylinders[0];
			cylinders.RemoveAt(0);
			staveEntities.RemoveAt(0);
			PoolManager.Pools["Pool_Note"].Despawn(t);
			DespawnTooHigh();
		}
	}

	/// <summary>
	/// Assumes at least one cylinder exists. While the newest is less than 3 units below the target
	/// height, it adds another 9 units lower and checks again. Each addition widens the gap by 9,
	/// so the recursion ends.
	/// </summary>
	void CheckBornNew(int count=0)
	{
		if(GameController.CurrGameType==GameType.Endless || !isShowStaveNote)
			return;
		if(PlatformManager.GetCurrPlatformPos().y+currPlatformOffset-cylinders[cylinders.Count-1].position.y<3)
		{
			Transform go=PoolController.Instance.SpawnItem(GetStaveCylinderName(),
			                                               "Pool_Note");
			
			go.parent=cylinders[cylinders.Count-1].parent;
			go.localScale=Vector3.one;
			go.position=cylinders[cylinders.Count-1].position+Vector3.down*9;
			go.rotation=cylinders[cylinders.Count-1].rotation;
			cylinders.Add(go);
			staveEntities.Add(go.GetComponent<StaveEntity>());
			CheckBornNew();
		}
	}

	public void DespawnAllCylinders()
	{
		StopCoroutine("ChangeNoteColor");
		for(int i=0;i<changeColorMats.Count;i++)
		{
			// Restores any flashes still in progress, because stopping their coroutine skips the
			// coroutine's own cleanup.
			changeColorMats[i].material.SetColor(shaderColorName,Color.white);
			changeColorMats[i].material=mat;
			changeColorMats[i].transform.localScale=Vector3.one;
		}
		changeColorMats.Clear();
		StopCoroutine("RotateCor");
		for(int i=0;i<cylinders.Count;i++)
			PoolManager.Pools["Pool_Note"].Despawn(cylinders[i]);
		cylinders.Clear();
		staveEntities.Clear();
	}
											

	void FindLightNote(){
		// Finds the note facing forward on the newest stave, then chooses which stave, counted up
		// from the newest, is near the target height.
		StaveEntity lastStaveEntity=staveEntities[staveEntities.Count-1];
		int noteIndex=lastStaveEntity.FindForward();
		float posY=lastStaveEntity.notes[noteIndex].position.y;

		float targetY=PlatformManager.GetCurrPlatformPos().y+currPlatformOffset;
		float overY=targetY-posY;
		// The cast truncates toward zero, and C# % keeps the sign. Example: overY = 10 gives count
		// 1 and remainder 1. That is below 8.5, so the count becomes 2, and with three staves the
		// target index is 0. If instead the note is 4 above the target, overY = −4, the count
		// stays 0, and index 2 is used.
		int forwardCount=(int)(overY/9);
		float surplusY=overY%9;
		if(posY>targetY+0.5f)
			forwardCount=forwardCount;
		else if(surplusY<8.5F)
			forwardCount+=1;
		else
			forwardCount+=2;
		// Clamped so that the index always falls within the list.
		int targetIndex=Mathf.Min(staveEntities.Count-1-forwardCount,staveEntities.Count-1);
		targetIndex=Mathf.Max(0,targetIndex);

		Transform target=staveEntities[targetIndex].notes[noteIndex];
		target.name="LightNote";

		// Passing the name lets StopCoroutine("ChangeNoteColor") in DespawnAllCylinders stop it.
		StartCoroutine("ChangeNoteColor",target.renderer);
	}

	IEnumerator RotateCor()
	{
		float timer=0;
		float speed=0;
		while(timer<=0.4f)
		{
			timer+=Time.deltaTime;
			// Speed eases toward 65 degrees per second during the first 0.4 s, then toward 0 over
			// 0.15 s. The parent rises 0.025 units for each degree it turns.
			speed=Mathf.Lerp(speed,65,timer/0.15f);
			parent.localEulerAngles+=Vector3.down*Time.deltaTime*speed;
			parent.localPosition+=Vector3.up*Time.deltaTime*speed*0.025f;
			yield return null;
		}
		timer=0;
		while(timer<=0.15f)
		{
			timer+=Time.deltaTime;
			speed=Mathf.Lerp(speed,0,timer/0.15f);
			parent.localEulerAngles+=Vector3.down*Time.deltaTime*speed;
			parent.localPosition+=Vector3.up*Time.deltaTime*speed*0.025f;
			yield return null;
		}
	}

	IEnumerator ChangeNoteColor(Renderer render)
	{
		changeColorMats.Add(render);
		// beMat is shared, so every renderer using it shows the same colour at once.
		beMat.SetColor(shaderColorName,Color.white);
		render.material=beMat;
		float timer=0;
		Color currColor=Color.white;
		float currScale=1;
		while(timer<=0.4f)
		{
			timer+=Time.deltaTime;
			// The note turns toward noteColor and grows to 1.3 in X and Y over 0.4 s, then returns
			// to white and scale 1 over 0.15 s.
			currColor=Color.Lerp(currColor,noteColor,timer/0.15f);
			beMat.SetColor(shaderColorName,currColor);
			currScale=Mathf.Lerp(currScale,1.3f,timer/0.15f);
			render.transform.localScale=new Vector3(currScale,currScale,1);
			yield return null;
		}

		timer=0;
		while(timer<=0.15f)
		{
			timer+=Time.deltaTime;
			currColor=Color.Lerp(currColor,Color.white,timer/0.15f);
			beMat.SetColor(shaderColorName,currColor);
			currScale=Mathf.Lerp(currScale,1,timer/0.15f);

			render.transform.localScale=new Vector3(currScale,currScale,1);
			yield return null;
		}
		// Resets the shared material and this renderer, and removes it from tracking so
		// DespawnAllCylinders does not reset it again.
		beMat.SetColor(shaderColorName,Color.white);
		render.material=mat;
		render.transform.localScale=Vector3.one;
		changeColorMats.Remove(render);
	}
}
