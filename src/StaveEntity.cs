/*
 * Holds the note transforms of one stave. FindForward normalises each note's world Y angle and
 * selects the one nearest 200 degrees. GetNotePosY gives a note's height from its index.
 */
using UnityEngine;

public class StaveEntity : MonoBehaviour {

	public Transform[] notes;

	public int FindForward(){
		// Reads exactly 14 notes, so notes must contain at least 14 entries.
		float[] notesAngleY=new float[14];
		for(int i=0;i<14;i++){
			// C# % can return a negative value, so adding 360 keeps every angle in 0–360.
			float angleY=notes[i].eulerAngles.y%360;
			if(angleY<0)
				angleY+=360;
			notesAngleY[i]=angleY;
		}

		// 200 degrees is the angle treated as forward. The chosen note is renamed ForwardNote.
		int index=FindNearest(notesAngleY,0,13,200);
		notes[index].name="ForwardNote";
		return index;
	}

	public float GetNotePosY(int index) {
		// Indices 0–9 count down toward 9 and indices 10 and up count up from 10, at 0.64285713
		// per step. Example: index 7 and index 12 both give y + 1.2857.
		if(index<10)
			return transform.position.y+Mathf.Abs(index-9)*0.64285713f;
		else
			return transform.position.y+(index-10)*0.64285713f;
	}

	/// <summary>
	/// Recursive nearest-value search that does not need sorted input. It returns the middle
	/// element when that element is strictly closer than both neighbours. Otherwise it searches
	/// both halves and keeps the closer result, preferring the right half on ties. For example, for
	/// [10, 190, 205] and 200, the middle value 190 is farther than 205, so the result is index 2.
	/// </summary>
	int FindNearest(float[] array,int start, int end,float num){
		int index=(start+end)/2;
		if(start>=end)
			return start;
		float midNum=array[index];
		float leftNum=array[(index-1<start?start:index-1)];
		float rightNum=array[(index+1>end?end:index+1)];
		float difMidNum=Mathf.Abs(num-midNum);
		float difLeftNum=Mathf.Abs(num-leftNum);
		float difRightNum=Mathf.Abs(num-rightNum);
		if(difMidNum<difLeftNum && difMidNum<difRightNum)
			return index;
		int leftIndex=FindNearest(array,start,index-1,num);
		int rightIndex=FindNearest(array,index+1,end,num);
		if(Mathf.Abs(num-array[leftIndex])<Mathf.Abs(num-array[rightIndex]))
			return leftIndex;
		return rightIndex;
	}
}
