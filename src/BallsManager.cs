/*
 * Tracks unlock progress for ball skins. Awake indexes every skin that is not yet completed under
 * each of its unlock conditions. A progress message for a condition then updates only the skins
 * listed under it, saving their progress and broadcasting each change. Start makes sure a ball is
 * selected, unlocking and choosing the first skin when no selection is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BallsManager : MonoBehaviour
{
	private const int firstID = 1;
	
    private Dictionary<BallSkin.Enum_Condition, List<int>> conditionBallIDDic = new Dictionary<BallSkin.Enum_Condition, List<int>>();

    void Awake()
    {
        InitConditionBallIDDic();
        // With nothing left to unlock, the manager does not subscribe to progress messages at all.
        if (conditionBallIDDic.Count > 0)
        {
            Messenger.AddListener<BallSkin.Enum_Condition, int>("Messenger_CheckBallSkin", CheckCondition);
        }
    }

    void Start()
    {
        // A stored ID of -1 is treated as no selection. The first skin is saved as completed with
        // progress 0, then broadcast as selected and stored.
        if (PlayerPrefsManger.GetBallID == -1)
        {
            PlayerPrefsManger.SetBallData(firstID, new BallData(0, true));
            Messenger.Broadcast<int>("Messenger_ChangeSelectBall", firstID);
            PlayerPrefsManger.SetBallID(firstID);
        }
        else
        {
            Messenger.Broadcast<int>("Messenger_ChangeSelectBall", PlayerPrefsManger.GetBallID);
        }
    }

    private void InitConditionBallIDDic()
    {
        Dictionary<int, BallSkin> dict = DataManager.GetBallSkinDataDict();

        foreach (int id in dict.Keys)
        {
            if (PlayerPrefsManger.GetBallData(id).isCompleted)
                continue;

            List<BallSkin.Enum_Condition> condition = dict[id].GetConditions();
            for (int j = 0; j < condition.Count; j++)
            {
                if (!conditionBallIDDic.ContainsKey(condition[j]))
                {
                    conditionBallIDDic.Add(condition[j], new List<int>());
                }

                if (!conditionBallIDDic[condition[j]].Contains(id))
                {
                    conditionBallIDDic[condition[j]].Add(id);
                }
            }
        }
    }

    /// <summary>
    /// LoginDay counts are added to the saved progress, while every other condition treats count as
    /// a new absolute value; in both cases progress is only saved when it grows. For example,
    /// LoginDay saved at 2 with a count of 1 gives 3, while PassLevel saved at 5 with a count of 4
    /// is skipped.
    /// </summary>
    void CheckCondition(BallSkin.Enum_Condition condition, int count)
    {
        if (!conditionBallIDDic.ContainsKey(condition) || conditionBallIDDic[condition].Count == 0)
            return;

        int ballsCount = conditionBallIDDic[condition].Count;
        for (int i = ballsCount - 1; i >= 0; i--)
        {
            int id = conditionBallIDDic[condition][i];
            BallData ballData = PlayerPrefsManger.GetBallData(id);
            int value = DataManager.GetBallSkinByID(id).value;

            int myProcess = count;
            if (condition == BallSkin.Enum_Condition.LoginDay)
            {
                myProcess += ballData.process;
            }
            if (myProcess <= ballData.process || ballData.isCompleted)
                continue;
                
            ballData.process = myProcess;
            // On completion, Completed saves the skin's value as its progress, and the local copy
            // is marked completed before the broadcast.
            if (myProcess >= value)
            {
                Completed(id);
                ballData.isCompleted = true;
            }
            else // 不够解锁 存进度
            {
                ballData.isCompleted = false;
                PlayerPrefsManger.SetBallData(id, ballData);
            }
            Messenger.Broadcast<int, BallData>("Messenger_BallSkinDataChange", id, ballData);
        }
    }

    private void Completed(int id)
    {
        PlayerPrefsManger.SetBallData(id, new BallData(DataManager.GetBallSkinByID(id).value, true));

        Messenger.Broadcast<int>("Messenger_GetNewBall", id);

        List<BallSkin.Enum_Condition> conditions = new List<BallSkin.Enum_Condition>();
        for (int i = 0; i < conditions.Count; i++)
        {
            if (conditionBallIDDic[conditions[i]].Contains(id))
            {
                conditionBallIDDic[conditions[i]].Remove(id);
            }
        }
    }
}


/// <summary>
/// Saved unlock state of one ball skin: its progress toward the skin's value and whether the skin
/// is unlocked.
/// </summary>
public class BallData
{
    public int process;
    public bool isCompleted;

    public BallData(int pro, bool isCom)
    {
        process = pro;
        isCompleted = isCom;
    }
}
