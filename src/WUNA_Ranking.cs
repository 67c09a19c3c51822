using System;
using System.Collections.Generic;

#if UNITY_IPHONE || UNITY_BLACKBERRY
#endif

using UnityEngine;

public class WUNA_Ranking : WUNC_Core
{
    private const int MENU_WIDTH = 480;
    private const int MENU_HEIGHT = 440;

    private const int COLUMN_SIZE = 128;
    private const int COLUMN_SIZE_L = 192;
    
    Vector2 m_ScrollBarPosition;
    WiiUNexPlugin.WUNP_RANKINGRESULT m_RankResult = new WiiUNexPlugin.WUNP_RANKINGRESULT();
    uint m_GetRankPid = 0;     // GetResultを取得するPid

    enum GETRANKING_PROGRESS{
        NONE = 0,
        NOW,
        SUCCESS,
        ERROR,
        INVALID
    }

    private GETRANKING_PROGRESS m_GetResultProgress = GETRANKING_PROGRESS.NONE;

    //	GetRanking パラメータ
    //---------------------------------------
    public bool                         m_GetParamFold = false;            // Foldout
    public WiiUNexPlugin.RankingMode    m_GetMode;
    public string                       m_GetCategory = "0";
    public string                       m_StrGetRankPid;          // GetRankingのPid
    public WiiUNexPlugin.OrderCalculation   m_GetOrdercalc;
    public WiiUNexPlugin.FilterGroupIndex   m_GetGroupindex = WiiUNexPlugin.FilterGroupIndex.FILTER_GROUP_INDEX_NONE;
    public int m_GetGroupnum = 0;
    public WiiUNexPlugin.TimeScope      m_GetTimescope;
    public WiiUNexPlugin.StatsFlag      m_GetFlag = 0;
    public string                       m_GetOffset = "0";
    public int                          m_GetLength = 10;

    //	UploadScore パラメータ
    //---------------------------------------
    public bool m_UpParamFold = false;              // Foldout
    public string m_UpCategory;
    public string m_UpParam = "0";
    public WiiUNexPlugin.OrderBy m_UpOrderby;
    public WiiUNexPlugin.UpdateMode m_UpMode;
    public int m_UpGroup0 = 0;
    public int m_UpGroup1 = 0;

    //	GUI variables
    //---------------------------------------
    public bool m_GuiFold = false;
    public int m_GuiPosMargin_v = 0;
    public int m_GuiPosMargin_h = 0;
    public string m_ScoreboardTitle = "title";
    public int m_TitleHeight = 24;

    public enum GUISIZE_TYPE
    {
        PIXEL = 0,
        PERCENTAGE = 1
    }

    public GUISIZE_TYPE m_GuiSizeType = GUISIZE_TYPE.PIXEL;

    public enum GUIINDEX
	{
		PID	= 1 << 0,
		UID	= 1 << 1,
        CATEGORY = 1 << 2,
        ORDER = 1 << 3,      //  順位
        SCORE = 1 << 4,      //  スコア
		GROUP0 = 1 << 5,			//	0番目の軸情報
		GROUP1 = 1 << 6,			//	1番目の軸情報
		PARAM = 1 << 7,		//	任意データ
        COMMON = 1 << 8
	}
		
	public int m_ColumnPidPriority = 0;
	public int m_ColumnUidPriority = 0;
	public int m_ColumnCategoryPriority = 0;
	public int m_ColumnOrderPriority = 0;
	public int m_ColumnScorePriority = 0;
	public int m_ColumnGroup0Priority = 0;
	public int m_ColumnGroup1Priority = 0;
	public int m_ColumnParamPriority = 0;
    public int m_ColumnCommonPriority = 0;

	public GUIINDEX m_GuiIndex = GUIINDEX.PID | GUIINDEX.ORDER | GUIINDEX.SCORE;

	private enum GUIINDEX_NUM
	{
		ORDER = 0,
		PID,
		UID,
		CATEGORY,
		SCORE,
		GROUP0,
		GROUP1,
		PARAM,
        COMMON,
		MAX
	}

    private struct COLUMN_ARG
    {
        public GUIINDEX_NUM indexType;
        public int priority;
    }

    private List<COLUMN_ARG> m_ColumnList = new List<COLUMN_ARG>();

    public enum GUIPOSITION_TYPE
    {
        ALIGN = 0,
        INPUT
    }

    public enum GUIPOSITION_ALIGN_V
    {
        TOP = 0,
        CENTER,
        BOTTOM
    }

    public enum GUIPOSITION_ALIGN_H
    {
        LEFT = 0,
        CENTER,
        RIGHT
    }

    public GUIPOSITION_TYPE m_GuiPosType = GUIPOSITION_TYPE.INPUT;
    public GUIPOSITION_ALIGN_V m_GuiPosAlign_v = GUIPOSITION_ALIGN_V.CENTER;
    public GUIPOSITION_ALIGN_H m_GuiPosAlign_h = GUIPOSITION_ALIGN_H.CENTER;

    public Vector2 m_RnkBoardPosition = new Vector2(0f, 0f);
    public Vector2 m_RnkBoardSize = new Vector2(MENU_WIDTH, MENU_HEIGHT);

    public Vector2 m_RnkBoardPercentage = new Vector2(100f, 100f);

	public int		m_ColumnPid = COLUMN_SIZE;
	public string m_ColumnPidTitle = "PID";
	public int		m_ColumnUid = COLUMN_SIZE_L;
	public string m_ColumnUidTitle = "UID";
	public int		m_ColumnCategory = COLUMN_SIZE;
	public string m_ColumnCategoryTitle = "Category";
	public int		m_ColumnOrder = COLUMN_SIZE;
	public string m_ColumnOrderTitle = "Order";
	public int		m_ColumnScore = COLUMN_SIZE;
	public string m_ColumnScoreTitle = "Score";
	public int		m_ColumnGroup0 = COLUMN_SIZE;
    public string m_ColumnGroup0Title = "Group0";
	public int		m_ColumnGroup1 = COLUMN_SIZE;
    public string m_ColumnGroup1Title = "Group1";
	public int		m_ColumnParam = COLUMN_SIZE;
    public string m_ColumnParamTitle = "Param";
	public int		m_ColumnCommon = COLUMN_SIZE;
    public string m_ColumnCommonTitle = "Common";

    public string m_CommonText = string.Empty;

    public GUISkin m_GuiSkin;

    public WUNA_Ranking()
        : base()
    {

    }

    public override void Awake()
    {
        base.Awake();
        m_GetResultProgress = GETRANKING_PROGRESS.NONE;
    }

    public override void Start()
    {
        base.Start();
        m_ColumnList.Clear();

        COLUMN_ARG column;

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.ORDER;
        column.priority = m_ColumnOrderPriority;
        m_ColumnList.Add(column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.PID;
        column.priority = m_ColumnPidPriority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.UID;
        column.priority = m_ColumnUidPriority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.CATEGORY;
        column.priority = m_ColumnCategoryPriority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.SCORE;
        column.priority = m_ColumnScorePriority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.GROUP0;
        column.priority = m_ColumnGroup0Priority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.GROUP1;
        column.priority = m_ColumnGroup1Priority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.PARAM;
        column.priority = m_ColumnParamPriority;
        CreateColumn(ref column);

        column = new COLUMN_ARG();
        column.indexType = GUIINDEX_NUM.COMMON;
        column.priority = m_ColumnCommonPriority;
        CreateColumn(ref column);
    }


    private void CreateColumn(ref COLUMN_ARG columnArg)
    {
        bool insert = false;
        for (int i = 0; i < m_ColumnList.Count; ++i )
        {
            if(m_ColumnList[i].priority > columnArg.priority)
            {
                m_ColumnList.Insert(i, columnArg);
                insert = true;
                break;
            }
        }

        if(!insert)
        {
            m_ColumnList.Add(columnArg);
        }
    }

    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public void GetRankAsync(GETRANK_ARG arg)
    {
        bool ret = false;

        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::GetRankAsync: Error! no callback");
            return;
        }
        GETRANK_ARG cloneArg = arg.Clone<GETRANK_ARG>();
        if(!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKING, cloneArg))
        {
            return;
        }
        if(cloneArg.principalIdUseCurrentLogin)
        {
            cloneArg.principalId = WUNC_Core.GetPid();
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_GetRankingAsync(ref cloneArg.asyncId, ref cloneArg.param, cloneArg.uniqueId, cloneArg.principalId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void UploadAsync(UPLOADRANK_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::UploadAsync: Error! no callback");
            return;
        }
        UPLOADRANK_ARG cloneArg = arg.Clone<UPLOADRANK_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE, cloneArg))
        {
            return;
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_UploadScoreAsync(ref cloneArg.asyncId, ref cloneArg.param, cloneArg.uniqueId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void DeleteAsync(DELETERANK_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::DeleteAsync: Error! no callback");
            return;
        }
        DELETERANK_ARG cloneArg = arg.Clone<DELETERANK_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETESCORE, cloneArg))
        {
            return;
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_DeleteScoreAsync(ref cloneArg.asyncId, cloneArg.useCategory, cloneArg.category, cloneArg.uniqueId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void UploadCommonAsync(UPLOADCOMMON_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::UploadCommonAsync: Error! no callback");
            return;
        }
        UPLOADCOMMON_ARG cloneArg = arg.Clone<UPLOADCOMMON_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA, cloneArg))
        {
            return;
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_UploadCommonDataAsync(ref cloneArg.asyncId, ref cloneArg.param, cloneArg.uniqueId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void GetCommonAsync(GETCOMMON_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::GetCommonAsync: Error! no callback");
            return;
        }
        GETCOMMON_ARG cloneArg = arg.Clone<GETCOMMON_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA, cloneArg))
        {
            return;
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_GetCommonDataAsync(ref cloneArg.asyncId, cloneArg.uniqueId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void DeleteCommonAsync(DELETECOMMON_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::DeleteCommonAsync: Error! no callback");
            return;
        }
        DELETECOMMON_ARG cloneArg = arg.Clone<DELETECOMMON_ARG>();
        if(!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA, cloneArg))
        {
            return;
        }
        if (cloneArg.uniqueIdUseCurrentLogin && !CoreGetUID(cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_DeleteCommonDataAsync(ref cloneArg.asyncId, cloneArg.uniqueId, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void GetStatsAsync(GETSTATS_ARG arg)
    {
        bool ret = false;
        if(arg.callback == null)
        {
            WUNC_Core.WUNC_LOG("WUNA::GetStatsAsync: Error! no callback");
            return;
        }
        GETSTATS_ARG cloneArg = arg.Clone<GETSTATS_ARG>();
        if (!CoreBefore(WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETSTATS, cloneArg))
        {
            return;
        }
        ret = WiiUNexPlugin.Ranking_GetStatsAsync(ref cloneArg.asyncId, ref cloneArg.param, cloneArg.timeOut);
        CoreAfter(ret, cloneArg);
        GuidelineSafeRanking(1);
    }

    public void GetOrderParam(ref WiiUNexPlugin.WUNP_RANKINGORDER pRnkOrder)
    {
        pRnkOrder.mode = m_GetMode;

        UInt32 tmpCategory = 0;
        if (!UInt32.TryParse(m_GetCategory, out tmpCategory))
        {
            tmpCategory = 0;
        }
        pRnkOrder.category = tmpCategory;

        pRnkOrder.score = 0;
        pRnkOrder.flags = m_GetFlag;
        pRnkOrder.orderCalc = m_GetOrdercalc;
        pRnkOrder.groupIndex = m_GetGroupindex;
        pRnkOrder.groupNum = (byte)m_GetGroupnum;
        pRnkOrder.timeScope = m_GetTimescope;

        UInt32 tmpOffset = 0;
        if (!UInt32.TryParse(m_GetOffset, out tmpOffset))
        {
            tmpOffset = 0;
        }
        pRnkOrder.offset = tmpOffset;
        pRnkOrder.length = (byte)m_GetLength;
    }

    //	GetRankingの引数入力用PIDの取得
    public UInt32 GetInspectorPID()
    {
        UInt32 tmpUint32 = 0;
        if (!UInt32.TryParse(m_StrGetRankPid, out tmpUint32))
        {
            tmpUint32 = 0;
        }
        m_GetRankPid = tmpUint32;

        return m_GetRankPid;
    }

    public void GetScoreParam(ref WiiUNexPlugin.WUNP_RANKINGSCORE pRnkScore)
    {
        UInt32 tmpCategory = 0;
        if (!UInt32.TryParse(m_UpCategory, out tmpCategory))
        {
            tmpCategory = 0;
        }
        pRnkScore.category = tmpCategory;

        UInt64 tmpParam = 0;
        if (!UInt64.TryParse(m_UpParam, out tmpParam))
        {
            tmpParam = 0;
        }
        pRnkScore.score = 0;
        pRnkScore.orderBy = m_UpOrderby;
        pRnkScore.updateMode = m_UpMode;
        pRnkScore.group0 = (byte)m_UpGroup0;
        pRnkScore.group1 = (byte)m_UpGroup1;
        pRnkScore.param = tmpParam;
    }

    public void GetCommonParam(ref List<byte> pCommon)
    {
        pCommon.AddRange(System.Text.Encoding.Unicode.GetBytes(m_CommonText));
    }

    //	Ranking情報を表示するGUI
    public void RankingGUI(GETRANK_ARG getArg)
    {
    }
    public void RankingGUI(WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult)
    {
        InrRankingGUI(rnkResult);
    }

    private void InrRankingGUI(WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult)
    {
        if(m_GuiSkin != null)
        {
            GUI.skin = m_GuiSkin;
        }

        Rect boardRect;
        Rect contentRect;

        float tmpX = 0f;
        float tmpY = 0f;
        float tmpW = 0f;
        float tmpH = 0f;

        if (m_GuiSizeType == GUISIZE_TYPE.PIXEL)
        {
            tmpW = m_RnkBoardSize.x;
            tmpH = m_RnkBoardSize.y;
        }
        else if (m_GuiSizeType == GUISIZE_TYPE.PERCENTAGE)
        {
            tmpW = Screen.width * (m_RnkBoardPercentage.x / 100f);
            tmpH = Screen.height * (m_RnkBoardPercentage.y / 100f);
        }

        if (m_GuiPosType == GUIPOSITION_TYPE.ALIGN)
        {
            if (m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.TOP)
            {
                tmpY = m_GuiPosMargin_v;
            }
            else if (m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.CENTER)
            {
                tmpY = (Screen.height / 2) - (tmpH / 2f) + m_GuiPosMargin_v;
            }
            else if (m_GuiPosAlign_v == GUIPOSITION_ALIGN_V.BOTTOM)
            {
                tmpY = Screen.height - tmpH - m_GuiPosMargin_v;
            }

            if (m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.LEFT)
            {
                tmpX = m_GuiPosMargin_h;
            }
            else if (m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.CENTER)
            {
                tmpX = (Screen.width / 2) - (tmpW / 2f) + m_GuiPosMargin_h;
            }
            else if (m_GuiPosAlign_h == GUIPOSITION_ALIGN_H.RIGHT)
            {
                tmpX = Screen.width - tmpW - m_GuiPosMargin_h;
            }
        }
        else
        {
            tmpX = m_RnkBoardPosition.x;
            tmpY = m_RnkBoardPosition.y;
        }

        boardRect = new Rect(tmpX, tmpY, tmpW, tmpH);
        contentRect = new Rect(tmpX, tmpY + m_TitleHeight, tmpW, tmpH - m_TitleHeight);
        
        // 枠部分の描画
        GUILayout.BeginArea(boardRect);
        GUILayout.Box(m_ScoreboardTitle, GUILayout.Width(tmpW), GUILayout.Height(tmpH));
        GUILayout.EndArea();

        // 結果の描画
        GUILayout.BeginArea(contentRect);
        if (rnkResult.rankDataList.Count > 0)
        {
            m_ScrollBarPosition = GUILayout.BeginScrollView(m_ScrollBarPosition, GUILayout.Width(tmpW)
                , GUILayout.Height(tmpH - m_TitleHeight));
            GUILayout.BeginHorizontal("box");
            for(int i = 0; i < m_ColumnList.Count; ++i)
            {
                switch(m_ColumnList[i].indexType)
                {
                case GUIINDEX_NUM.ORDER:
                if (((int)m_GuiIndex & (int)GUIINDEX.ORDER) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnOrder));
				    GUILayout.Label(m_ColumnOrderTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].order);
				    }
				    GUILayout.EndVertical();
                }
                break;

                case GUIINDEX_NUM.PID:
                if (((int)m_GuiIndex & (int)GUIINDEX.PID) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnPid));
				    GUILayout.Label(m_ColumnPidTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].principalId);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.UID:
                if (((int)m_GuiIndex & (int)GUIINDEX.UID) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnUid));
				    GUILayout.Label(m_ColumnUidTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].nexUniqueId);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.CATEGORY:
                if (((int)m_GuiIndex & (int)GUIINDEX.CATEGORY) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnCategory));
				    GUILayout.Label(m_ColumnCategoryTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].category);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.SCORE:
                if (((int)m_GuiIndex & (int)GUIINDEX.SCORE) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnScore));
				    GUILayout.Label(m_ColumnScoreTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].score);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.GROUP0:
                if (((int)m_GuiIndex & (int)GUIINDEX.GROUP0) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnGroup0));
                    GUILayout.Label(m_ColumnGroup0Title);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].group0);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.GROUP1:
                if (((int)m_GuiIndex & (int)GUIINDEX.GROUP1) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnGroup1));
				    GUILayout.Label(m_ColumnGroup1Title);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].group1);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.PARAM:
                if (((int)m_GuiIndex & (int)GUIINDEX.PARAM) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnParam));
				    GUILayout.Label(m_ColumnParamTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
					    GUILayout.Label("" + rnkResult.rankDataList[index].param);
				    }
				    GUILayout.EndVertical();
                }
                break;
                case GUIINDEX_NUM.COMMON:
                if (((int)m_GuiIndex & (int)GUIINDEX.COMMON) > 0)
                {
				    GUILayout.BeginVertical("box", GUILayout.Width(m_ColumnCommon));
				    GUILayout.Label(m_ColumnCommonTitle);
				    for (int index = 0; index < rnkResult.rankDataList.Count; index++)
				    {
                        byte[] CommonData = rnkResult.rankDataList[index].commonData.ToArray();
                        string commonStr = string.Empty;
                        if (CommonData.Length > 0)
                        {
                            commonStr = System.Text.Encoding.Unicode.GetString(CommonData);
                        }
					    GUILayout.Label("" + commonStr);
				    }
				    GUILayout.EndVertical();
                }
                break;
                }
            }

            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
        }
        else
        {
            GUILayout.BeginVertical("box");
            GUILayout.Label("None Ranking Result");
            GUILayout.EndVertical();
        }
        GUILayout.EndArea();
        
    }
    
    private void InrRankingGUIError(WiiUNexPlugin.WUNP_RANKINGRESULT rnkResult)
    {
        if(m_GuiSkin != null)
        {
            GUI.skin = m_GuiSkin;
        }
        Rect boardRect = new Rect(m_RnkBoardPosition.x, m_RnkBoardPosition.y, m_RnkBoardSize.x, m_RnkBoardSize.y);
        Rect contentRect = new Rect(m_RnkBoardPosition.x, m_RnkBoardPosition.y + m_TitleHeight, m_RnkBoardSize.x, m_RnkBoardSize.y - m_TitleHeight);
        
        // 枠部分の描画
        GUILayout.BeginArea(boardRect);
        GUILayout.Box(m_ScoreboardTitle, GUILayout.Width(m_RnkBoardSize.x), GUILayout.Height(m_RnkBoardSize.y));
        GUILayout.EndArea();

        // 結果の描画
        GUILayout.BeginArea(contentRect);
        GUILayout.BeginVertical("box");
        GUILayout.Label("Error Get Ranking");
        GUILayout.EndVertical();
        GUILayout.EndArea();

    }

    public void ResetGUI()
    {
        m_GetResultProgress = GETRANKING_PROGRESS.NONE;
    }

    /**
     * 非同期命令のコールバック
     */
    protected override void innerCoreCallback(bool ret, WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult
        , ASYNCRESULT assetResult, CORE_ARG coreArg, CALLBACK_CASE callbackCase)
    {
        switch (coreArg.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRANKING:
            {
                GETRANK_ARG arg = (GETRANK_ARG)coreArg;

                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    GetRankAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    GetRankAsync(arg);
                }
                else
                {
                    WiiUNexPlugin.WUNP_RANKINGRESULT pluginRnkResult = new WiiUNexPlugin.WUNP_RANKINGRESULT();
                    m_GetResultProgress = GETRANKING_PROGRESS.ERROR;
                    if (ret)
                    {
                        WiiUNexPlugin.Ranking_GetRankingResult(ref pluginResult, ref pluginRnkResult);
                        m_RankResult = pluginRnkResult;
                        m_GetResultProgress = GETRANKING_PROGRESS.SUCCESS;
                    }
                    arg.callback(ret, assetResult, pluginRnkResult);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADSCORE:
            {
                UPLOADRANK_ARG arg = (UPLOADRANK_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    UploadAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    UploadAsync(arg);
                }
                else
                {
                    arg.callback(ret, assetResult);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETESCORE:
            {
                DELETERANK_ARG arg = (DELETERANK_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    DeleteAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    DeleteAsync(arg);
                }
                else
                {
                    arg.callback(ret, assetResult);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA:
            {
                UPLOADCOMMON_ARG arg = (UPLOADCOMMON_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    UploadCommonAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    UploadCommonAsync(arg);
                }
                else
                {
                    arg.callback(ret, assetResult);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETCOMMONDATA:
            {
                GETCOMMON_ARG arg = (GETCOMMON_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    GetCommonAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    GetCommonAsync(arg);
                }
                else
                {
                    List<byte> common = new List<byte>();
                    if(ret)
                    {
                        WiiUNexPlugin.Ranking_GetCommonDataResult(ref pluginResult, ref common);
                    }
                    arg.callback(ret, assetResult, common);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA:
            {
                DELETECOMMON_ARG arg = (DELETECOMMON_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.UNIQUEID && ret)
                {
                    arg.uniqueIdUseCurrentLogin = false;
                    arg.uniqueId = WUNC_Core.GetUid();
                    DeleteCommonAsync(arg);
                }
                else if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    DeleteCommonAsync(arg);
                }
                else
                {
                    arg.callback(ret, assetResult);
                }
            }break;

            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETSTATS:
            {
                GETSTATS_ARG arg = (GETSTATS_ARG)coreArg;
                if (callbackCase == CALLBACK_CASE.NORMAL && ret)
                {
                    GetStatsAsync(arg);
                }
                else
                {
                    WiiUNexPlugin.WUNP_RANKINGSTATS result = new WiiUNexPlugin.WUNP_RANKINGSTATS();
                    if (ret)
                    {
                        WiiUNexPlugin.Ranking_GetStatsResult(ref pluginResult, ref result);
                    }
                    arg.callback(ret, assetResult, result);
                }
            }break;

        }
    }

    #region GuidelineAccessSafe
    private bool GuidelineSafeRanking(int type)
    {
        bool ret = false;
        WUNC_Core.GUIDELINE_ACCESS_FREQUENCY data =  new WUNC_Core.GUIDELINE_ACCESS_FREQUENCY();

        data.type = type;
        data.time = Time.realtimeSinceStartup;
        WUNC_Core.s_SafeGuidelineRankingList.Insert(0, data);

        // 5分間より古い履歴を削除
        for (int i = 0; i < WUNC_Core.s_SafeGuidelineRankingList.Count; i++)
        {
            if ((WUNC_Core.s_SafeGuidelineRankingList[0].time - WUNC_Core.s_SafeGuidelineRankingList[i].time) > 5f * 60)
            {
                WUNC_Core.s_SafeGuidelineRankingList.RemoveRange(i, WUNC_Core.s_SafeGuidelineRankingList.Count - i);
                break;
            }
        }

        // 指定時間内の個数をカウント
        int count = 0;
        for(int i = 0; i < WUNC_Core.s_SafeGuidelineRankingList.Count; i++)
        {
            if(WUNC_Core.s_SafeGuidelineRankingList[i].type == type)
            {
                count++;
            }
        }

        // 指定ラインを超えていたら
        if (count > 15)
        {
            ret = true;
            switch(type)
            {
                case 1:
                    WUNC_Core.WUNC_LOG("ランキングサーバアクセス頻度が5分間15回を越えています");
                    break;
            }
        }

        return ret;
    }
    #endregion

    #region CallBack
    /*
     *          ランキング情報の取得
     *          
     * ランキング情報を取得します。
     * 
     * 
     * */
    public class GETRANK_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKINGORDER param;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public bool principalIdUseCurrentLogin;
        public uint principalId;
        public int timeOut;
        public RankingGetCB callback;
    }

    /*
     * ランキング情報取得の結果取得コールバック関数
     * 引き数：ret　取得の成否
     * 引き数：result 取得したランキング情報
     * 
     */
    public delegate void RankingGetCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKINGRESULT result);

    /*
     *          スコアの更新
     *          
     * スコアを更新します。
     * 
     * 
     * */
    public class UPLOADRANK_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKINGSCORE param;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public RankingUploadCB callback;
    }

    public delegate void RankingUploadCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult);

    /*
     *          スコアの削除
     *          
     * スコアを削除します。
     * 
     * 
     * */
    public class DELETERANK_ARG : CORE_ARG
    {
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public bool useCategory;
        public uint category;
        public int timeOut;
        public RankingDeleteCB callback;
    }

    public delegate void RankingDeleteCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult);
    public class UPLOADCOMMON_ARG : CORE_ARG
    {
        public List<byte> param;
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public UploadCommonCB callback;
    }

    public delegate void UploadCommonCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult);

    /*
     *          共通データの取得命令
     *          
     * 共通データを取得する命令です。
     * 
     * 
     * */
    public class GETCOMMON_ARG : CORE_ARG
    {
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public GetCommonCB callback;
    }

    /*
     * 共通データ取得命令のコールバック関数
     * 
     */
    public delegate void GetCommonCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<byte> common);

    /*
     *          共通データの削除命令
     *          
     * 共通データを削除する命令です。
     * 
     * 
     * */
    public class DELETECOMMON_ARG : CORE_ARG
    {
        public bool uniqueIdUseCurrentLogin;
        public ulong uniqueId;
        public int timeOut;
        public DeleteCommonCB callback;
    }

    /*
     * 共通データ削除命令のコールバック関数
     * 
     */
    public delegate void DeleteCommonCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult);

    /*
     *          アプリケーションイベントの集計情報取得命令
     *          
     * 
     * 
     * */
    public class GETSTATS_ARG : CORE_ARG
    {
        public WiiUNexPlugin.WUNP_RANKINGORDER param;
        public int timeOut;
        public GetStatsCB callback;
    }

    public delegate void GetStatsCB(bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_RANKINGSTATS result);
    #endregion
}
