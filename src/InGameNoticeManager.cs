/*
 * Shows in-game pop-ups, one at a time, from requests queued by other code, and is polled through
 * Update. Update waits while the notice window is visible. Achievements go first and only on the
 * Map flow, then a mission, a text notice and a collect board, in that order. Each pop-up is
 * hidden by a Timer callback after its display time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameNoticeManager
{
    /// <summary>
    /// Set by the first constructed instance only; later instances leave it unchanged.
    /// </summary>
    public static InGameNoticeManager Instance;
    private UIInGameNotice m_inGameNoticeUI;
    private bool m_needPopMission;
    private bool m_needPopNotice;
    private bool m_needPopCollect;
    
    /// <summary>
    /// Achievements waiting to be shown; each Update dequeues at most one.
    /// </summary>
    private Queue<ArchivementData> m_finishedArchivement = new Queue<ArchivementData>();

    private string m_popNoticeString;
    private float m_noticeDisplayTime;

    public InGameNoticeManager()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void Update()
    {
        // Nothing new is shown while the window is still on screen, so each pop-up waits for the
        // previous timer to hide it.
        if (m_inGameNoticeUI != null && m_inGameNoticeUI.Visible) return;

        if (m_finishedArchivement.Count > 0 && GlobalVars.CurAppFlow == TAppFlow.Map)
        {
            if (m_inGameNoticeUI == null)
            {
                // The window is fetched lazily on first use and then reused.
                m_inGameNoticeUI = UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>();
            }

            ArchivementData data = m_finishedArchivement.Dequeue();

            // A dequeued achievement not in CanGetReward is dropped without being shown.
            if (data.state == ArchivementState.CanGetReward)
            {
                m_inGameNoticeUI.PopArchivement(data);
                Timer.AddDelayFunc(1.5f, () => 
                {
                    m_inGameNoticeUI.HideWindow(true);
                });
            }
        }
        else if (m_needPopMission)
        {
            if (m_inGameNoticeUI == null)
            {
                m_inGameNoticeUI = UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>();
            }

            m_inGameNoticeUI.PopMission();
            Timer.AddDelayFunc(3, () =>
            {
                m_inGameNoticeUI.HideWindow(true);
            });

            m_needPopMission = false;
        }
        else if (m_needPopNotice)
        {
            if (m_inGameNoticeUI == null)
            {
                m_inGameNoticeUI = UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>();
            }

            // The plain notice is used when a popup window is open or outside the map and riddle
            // screens; otherwise the map variant is used.
            if (BaseApplication.BaseSingleton.mCurGameState.GetPopUpWindow() != null || (GlobalVars.CurAppFlow != TAppFlow.Map && GlobalVars.CurAppFlow != TAppFlow.RiddleScreen))
                m_inGameNoticeUI.PopNotice(m_popNoticeString);
            else
                m_inGameNoticeUI.PopNoticeInMap(m_popNoticeString);
            
            Timer.AddDelayFunc(m_noticeDisplayTime, () =>
            {
                m_inGameNoticeUI.HideWindow(true);
            });

            m_needPopNotice = false;
        }
        else if (m_needPopCollect)
        {
            if (m_inGameNoticeUI == null)
            {
                m_inGameNoticeUI = UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>();
            }

            m_inGameNoticeUI.PopCollectBoard();
            Timer.AddDelayFunc(3, () =>
            {
                m_inGameNoticeUI.HideWindow(true);
            });

            m_needPopCollect = false;
        }
    }

    public void AddAchivement(ArchivementData data)
    {
        m_finishedArchivement.Enqueue(data);
    }

    public void AddMission()
    {
        m_needPopMission = true;
    }

    /// <summary>
    /// Only one notice is pending: a second call before Update shows it replaces the text and
    /// display time.
    /// </summary>
    public void AddNotice(string str, float displayTime = 1.5f)
    {
        m_noticeDisplayTime = displayTime;
        m_needPopNotice = true;
        m_popNoticeString = str;
    }

    public void AddCollect()
    {
        m_needPopCollect = true;
    }
}
