/*
 * Shows and hides the windows in its fields in answer to the messages it subscribes to in Awake. A
 * game start closes the dead, success and game windows and reopens the game window, and the
 * ball-skin window freezes the game window while it is open. Rate and new-ball pop-ups enter
 * popUpQueue as (window, ball id) pairs. currPopUp is the one on screen, and Messenger_HideQueue
 * hides it and shows the next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// Opens and closes the windows on the game's messages. Pop-ups (rate, new ball) wait in a queue
    /// and show one at a time.
    /// </summary>
    public class UIManager : MSingleton<UIManager>
    {
        public GameUI gameUI;
        public DeadUI deadUI;
        public SuccessUI successUI;
        public BallUI ballUI;
        public BallStateUI ballStateUI;
        public RateUI rateUI;

        //上一关是否通关
        private bool isPassLevel = false;

        private Queue<KeyValuePair<BaseUI, int>> popUpQueue = new Queue<KeyValuePair<BaseUI, int>>();
        private BaseUI currPopUp;

        // PlatformManager must be awake before this, as GameUI.Init reads its process.
        void Awake()
        {
            // base.Awake sets Instance; this Awake hides the base one, so Unity calls only this
            // one, and Instance would stay null without the call.
            base.Awake();
            Messenger.AddListener("Messenger_StartGame", StartGame);
            Messenger.AddListener("Messenger_GameFail", GameFail);
            Messenger.AddListener("Messenger_Revive", Revive);
            Messenger.AddListener("Messenger_GameSuccess", GameSuccess);
            Messenger.AddListener("Messenger_OpenBallSkins", OpenBallSkins);
            Messenger.AddListener("Messenger_HideWindow", HideWindow);
            Messenger.AddListener("Messenger_OpenRateUI", OpenRateUI);
            Messenger.AddListener<int>("Messenger_GetNewBall", GetNewBall);
            Messenger.AddListener("Messenger_HideQueue", HideQueue);
        }

        public int GetCurrScore()
        {
            return gameUI.CurrScore;
        }

        void StartGame()
        {
            Close(deadUI);
            Close(successUI);
            Close(gameUI);

            // The flag set by GameSuccess reaches only the next GameUI start and is then cleared,
            // so a later restart without a win passes false.
            gameUI.IsPassUI = isPassLevel;
            isPassLevel = false;
            gameUI.Init();
        }

        void GameFail()
        {
            deadUI.Init();
        }

        void Revive()
        {
            Close(deadUI);
            gameUI.ReviveInit();
        }

        void GameSuccess()
        {
            isPassLevel = true;
            successUI.Init();
        }

        void OpenBallSkins()
        {
            gameUI.Freeze();
            ballUI.Init();
        }

        void HideWindow()
        {
            ballUI.Hide();
            gameUI.UnFreeze();
        }

        void OpenRateUI()
        {
            AddPopUp(rateUI, 0);
        }

        void GetNewBall(int id)
        {
            AddPopUp(ballStateUI, id);
        }

        void HideQueue()
        {
            if (currPopUp != null)
            {
                currPopUp.Hide();
                currPopUp = null;
            }
            ShowNextPopUp();
        }

        void AddPopUp(BaseUI ui, int id)
        {
            popUpQueue.Enqueue(new KeyValuePair<BaseUI, int>(ui, id));
            if (currPopUp == null)
            {
                // A new pop-up shows only when none is showing. For example, with rate and then
                // ball 5: rate shows, and HideQueue then hides it and shows the ball window with
                // 5.
                ShowNextPopUp();
            }
        }

        void ShowNextPopUp()
        {
            // With an empty queue currPopUp stays null, so the next AddPopUp shows at once.
            if (popUpQueue.Count == 0)
            {
                return;
            }

            KeyValuePair<BaseUI, int> next = popUpQueue.Dequeue();
            currPopUp = next.Key;
            currPopUp.Init();
            // The id is used only for the ball-state window and is broadcast after Init.
            if (currPopUp == ballStateUI)
            {
                Messenger.Broadcast<int>("Messenger_InitBallState", next.Value);
            }
        }

        void Close(BaseUI ui)
        {
            // Hide runs only on an active window, so StartGame can close windows that were never
            // opened.
            if (ui.gameObject.activeSelf)
            {
                ui.Hide();
            }
        }
    }
}
