/*
 * Wraps native ranking, Ranking2, subscriber and clone calls as static managed methods, and pumps
 * their results each update. Most Async methods follow one path: they marshal the parameters into
 * unmanaged memory, recording every allocated block in listIntPtr, take an id from PublishAsyncId,
 * call the matching Int entry point, free every recorded block, and return that call's bool. The
 * Result methods are called later with a WUNP_ASYNCRESULT and copy its first parameter into the
 * caller's variable. UpdateNexPiaPlugin is the polling step: it hands finished async results to
 * AsyncResultCallback, then drains transport data and updates session, sync and clone state into
 * the caller's lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class WiiUNexPlugin
{
	
	//==============================
	// Ranking
	//==============================
	
	// ランキングスコアの削除を行う(削除後に自分の順位計算が行われ、AsyncResultに得点ランクが格納される)
	public static bool Ranking_DeleteScoreAsync(ref uint asyncId, bool useCategory, uint category, ulong nexUniqueId, int timeOut = 0)
	{
		// The id is written to the caller before the native call, so the caller holds it even when
		// the call returns false and can match it against a later WUNP_ASYNCRESULT.
		asyncId = PublishAsyncId();
		// The native side takes the flag as an int: useCategory true becomes 1 and false becomes
		// 0; category is passed whether or not the flag is set.
		bool bRet = Ranking_DeleteScoreAsyncInt((useCategory == true) ? 1 : 0, category, nexUniqueId, asyncId, timeOut);
		return bRet;
	}
	// ランキング情報の取得
	//	指定ランキングの上位100位情報を指定困難で取得します。
	//	スコアデータの取得は行わない。
	public static bool Ranking_GetRankingAsync(ref uint asyncId, ref WUNP_RANKINGORDER pParam, ulong nexUniqueId, uint principalId, int timeOut = 0)
	{
		bool bRet;
		// ExchangeIntPtr adds every unmanaged block it allocates to this list, including nested
		// ones, so that the single loop after the call can free them all.
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking_GetRankingAsyncInt(pParamIntPtr, principalId, nexUniqueId, asyncId, timeOut);
		// The buffers are freed as soon as the native call returns, whether bRet is true or false,
		// so no memory allocated here outlives this method.
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// ランキング情報取得結果
	public static void Ranking_GetRankingResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKINGRESULT info)
	{
		// Param1 is read as WUNP_RANKINGRESULT into info.
		asyncResult.GetAsyncResultParam1<WUNP_RANKINGRESULT>(ref info);
	}
	
	// ランキング情報の取得(指定したユーザリストのスコアを取得します(人数制限あり))
	//	スコアデータの取得は行わない。
	public static bool Ranking_GetRankingByPIDListAsync(ref uint asyncId, ref WUNP_RANKINGORDER pParam, ref List<uint> principalIdList, ulong nexUniqueId, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		// The principal id list is marshalled as a native array, and its blocks go into the same
		// listIntPtr as the order parameter, so one loop frees both.
		IntPtr pPrincipalIdListIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref principalIdList);
		asyncId = PublishAsyncId();
		bRet = Ranking_GetRankingByPIDListAsyncInt(pParamIntPtr, pPrincipalIdListIntPtr, nexUniqueId, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// ランキング情報取得結果(指定したユーザリストのスコアを取得)
	public static void Ranking_GetRankingByPIDListResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKINGRESULT info)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKINGRESULT>(ref info);
	}
	
	// ランキングの取得(指定したユーザリストのスコアを取得します(人数制限あり))
	//	スコアデータの取得は行わない。
	public static bool Ranking_GetRankingByUIDListAsync(ref uint asyncId, ref WUNP_RANKINGORDER pParam, ref List<ulong> nexUniqueIdList, ulong nexUniqueId, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		// Same pattern as the principal id list, but for 64-bit unique ids; the list and the
		// single nexUniqueId argument are passed separately.
		IntPtr pNexUniqueIdIdListIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref nexUniqueIdList);
		asyncId = PublishAsyncId();
		bRet = Ranking_GetRankingByUIDListAsyncInt(pParamIntPtr, pNexUniqueIdIdListIntPtr, nexUniqueId, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// ランキング情報取得結果(指定したユーザリストのスコアを取得)
	public static void Ranking_GetRankingByUIDListResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKINGRESULT info)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKINGRESULT>(ref info);
	}
	
	// 指定ウェブユーザの概算順位の取得
	//	スコアデータの取得は行わない。
	public static bool Ranking_GetApproxOrderAsync(ref uint asyncId, ref WUNP_RANKINGORDER pParam, ulong nexUniqueId, uint principalId, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking_GetApproxOrderAsyncInt(pParamIntPtr, principalId, nexUniqueId, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// 指定ウェブユーザの概算順位取得結果
	public static void Ranking_GetApproxOrderResult(ref WUNP_ASYNCRESULT asyncResult, ref uint rank)
	{
		// The approximate rank comes back as a single uint rather than a result struct.
		asyncResult.GetAsyncResultParam1<uint>(ref rank);
	}
	
	// ランキング統計情報の取得
	public static bool Ranking_GetStatsAsync(ref uint asyncId, ref WUNP_RANKINGORDER pParam, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		// Unlike the other ranking requests, this one passes neither a unique id nor a principal
		// id; only the order parameter and the timeout are sent.
		bRet = Ranking_GetStatsAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// ランキング統計情報取得結果
	public static void Ranking_GetStatsResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKINGSTATS stats)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKINGSTATS>(ref stats);
	}
	
	// 自身のスコアの属性情報を変更する
	//	更新対象オーダーの中から"スコアの属性変更が可能"であり、
	//	かつ自身がスコアを登録しているカテゴリのスコア属性のみ変更可能。
	//	適当に設定した引数で呼ぶと異常終了するので注意
	public static bool Ranking_ChangeAttributesAsync(ref uint asyncId, ref WUNP_RANKINGCHANGEATTRB pParam, bool useCategory, uint category, ulong nexUniqueId, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		// The flag is converted to 1 or 0 as in Ranking_DeleteScoreAsync; pParam is marshalled
		// before the id is published.
		bRet = Ranking_ChangeAttributesAsyncInt(pParamIntPtr, (useCategory == true) ? 1 : 0, category, nexUniqueId, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	
	// 指定オーダーランキングのキャッシュの上位X件の情報取得を行います。
	//	Ranking_GetRankingAsyncはWebから常時データを取得していくため、
	//	リアルタイム性には優れていますがアクセス数が増えると大量の
	//	アクセスがWebへ発生し、パフォーマンスが低下してくる可能性があります。
	//	
	//	Ranking_GetCachedTopXRankingsAsync()は前回Webから取得したキャッシュ
	//	データの上位100件の情報を取得をリアルタイムに行わず、非同期に行うため、
	//	アクセスが集中する場合には非同期取得×キャッシュ情報取得を行うことで
	//	Webのアクセス負荷を下げることを目的としていますが、リアルタイム性は劣ります。
	//
	//	通信タイムアウトする場合、 timeoutを40くらいからたまに使用してみてください
	public static bool Ranking_GetCachedTopXRankingsAsync(ref uint asyncId, ref WUNP_GETCACHEDTOPXRANKINGSPARAM pParam, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		// timeOut defaults to 0 and is passed straight through; the header comment suggests trying
		// a value around 40 when requests time out.
		bRet = Ranking_GetCachedTopXRankingsAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// 上位X件キャッシュ情報の取得結果を行う。
	//	通信タイムアウトする場合、 timeoutを40くらいからたまに使用してみてください
	public static void Ranking_GetCachedTopXRankingsResult(ref WUNP_ASYNCRESULT asyncResult, ref List<WUNP_RANKINGCACHEDRESULT> info)
	{
		// The result is a whole list of WUNP_RANKINGCACHEDRESULT entries, not a single struct.
		asyncResult.GetAsyncResultParam1<List<WUNP_RANKINGCACHEDRESULT>>(ref info);
	}
	
	
	//==============================
	// Ranking2
	//==============================
	
	// Ranking2スコアを登録します。
	public static bool Ranking2_PutScoreAsync(ref uint asyncId, ref List<WUNP_RANKING2SCOREDATA> pParam, ulong nexUniqueId = 0, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		// The native call takes one wrapper struct that holds the unique id and a pointer to the
		// score array, so the wrapper is built here rather than by ExchangeIntPtr.
		WUNP_RANKING2PUTSCOREPARAM_INT ranking2PutScoreParamInt = new WUNP_RANKING2PUTSCOREPARAM_INT();
		ranking2PutScoreParamInt.nexUniqueId = nexUniqueId;
		// The array pointer must be stored in the wrapper before CopyStruct, so the unmanaged copy
		// carries it.
		ranking2PutScoreParamInt.ranking2ScoreDataList = CppArray.ListToIntPtr(ref listIntPtr, ref pParam);
		IntPtr pParamIntPtr = CopyStruct(ranking2PutScoreParamInt);
		// The wrapper's own block is added to the list by hand, so the free loop releases it
		// together with the array blocks.
		listIntPtr.Add(pParamIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking2_PutScoreAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// Ranking2共通データを登録します。
	public static bool Ranking2_PutCommonDataAsync(ref uint asyncId, ref WUNP_RANKING2COMMONDATA pParam, ulong nexUniqueId = 0, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		// Same wrapper pattern as PutScore: the common data is marshalled first and its pointer is
		// placed in the wrapper next to the unique id.
		WUNP_PUTCOMMONDATAPARAM_INT putCommonDataParamInt = new WUNP_PUTCOMMONDATAPARAM_INT();
		putCommonDataParamInt.nexUniqueId = nexUniqueId;
		putCommonDataParamInt.ranking2CommonData = pParam.ExchangeIntPtr(ref listIntPtr);
		IntPtr pParamIntPtr = CopyStruct(putCommonDataParamInt);
		listIntPtr.Add(pParamIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking2_PutCommonDataAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// Ranking2共通データを取得します。
	public static bool Ranking2_GetCommonDataAsync(ref uint asyncId, Ranking2GetOptionFlags optionFlags = 0, uint principalId = 0, ulong nexUniqueId = 0, int timeOut = 0)
	{
		bool bRet;
		WUNP_GETCOMMONDATAPARAM_INT param = new WUNP_GETCOMMONDATAPARAM_INT();
		// The flags enum is passed as a uint; the default of 0 sends no flags.
		param.optionFlags = (uint)optionFlags;
		param.principalId = principalId;
		param.nexUniqueId = nexUniqueId;
		// Only one unmanaged block is made here, so it is freed directly after the call without a
		// tracking list.
		IntPtr pParamIntPtr = CopyStruct(param);
		asyncId = PublishAsyncId();
		bRet = Ranking2_GetCommonDataAsyncInt(pParamIntPtr, asyncId, timeOut);
		Util_UnmanagedManager.FreeHGlobal(pParamIntPtr, true);
		return bRet;
	}
	// Ranking2共通データ取得結果
	public static void Ranking2_GetCommonDataResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKING2COMMONDATA data)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKING2COMMONDATA>(ref data);
	}
	// Ranking2共通データを削除します。
	public static bool Ranking2_DeleteCommonDataAsync(ref uint asyncId, ulong nexUniqueId = 0, int timeOut = 0)
	{
		// No parameters need marshalling, so only the id is published before the call.
		asyncId = PublishAsyncId();
		bool bRet = Ranking2_DeleteCommonDataAsyncInt(nexUniqueId, asyncId, timeOut);
		return bRet;
	}
	// Ranking2スコア情報を取得します。
	public static bool Ranking2_GetRankingAsync(ref uint asyncId, ref WUNP_RANKING2GETPARAM pParam, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking2_GetRankingAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// Ranking2スコア情報結果取得
	public static void Ranking2_GetRankingResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKING2INFO info)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKING2INFO>(ref info);
	}
	// Ranking2スコア情報をリスト指定で取得
	public static bool Ranking2_GetRankingByListAsync(ref uint asyncId, ref WUNP_RANKING2GETBYLISTPARAM pParam, ref List<uint> principalIdList, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		WUNP_GETRANKINGBYLISTPARAM_INT grblParamInt = new WUNP_GETRANKINGBYLISTPARAM_INT();
		// The wrapper holds two pointers: the marshalled get parameter and the principal id array.
		// Both sets of blocks, plus the wrapper added below, are freed by one loop.
		grblParamInt.ranking2GetByListParam = pParam.ExchangeIntPtr(ref listIntPtr);
		grblParamInt.principalIdList = CppArray.ListToIntPtr(ref listIntPtr, ref principalIdList);
		IntPtr pParamIntPtr = CopyStruct(grblParamInt);
		listIntPtr.Add(pParamIntPtr);
		asyncId = PublishAsyncId();
		bRet = Ranking2_GetRankingByListAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// Ranking2スコア情報リスト指定取得結果
	public static void Ranking2_GetRankingByListResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKING2INFO info)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKING2INFO>(ref info);
	}
	// Ranking2設定情報を取得します。
	public static bool Ranking2_GetCategorySettingAsync(ref uint asyncId, uint category, int timeOut = 0)
	{
		// category is passed by value, so nothing needs freeing.
		asyncId = PublishAsyncId();
		bool bRet = Ranking2_GetCategorySettingAsyncInt(category, asyncId, timeOut);
		return bRet;
	}
	// Ranking2設定情報取得結果
	public static void Ranking2_GetCategorySettingResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_RANKING2CATEGORYSETTING setting)
	{
		asyncResult.GetAsyncResultParam1<WUNP_RANKING2CATEGORYSETTING>(ref setting);
	}
	
	
	//==============================
	// Subscriber
	//==============================
	
	private static List<List<WUNP_SUBSCRIBERCONTENT>> Subscriber_ExchangeSubscriberContentsList(IntPtr src)
	{
		// Decodes a two-level native array: src points to a CppArray_INT whose ptr leads to an
		// array of pointers, and each of those pointers is an inner array decoded by
		// Subscriber_ExchangeSubscriberContents.
		List<List<WUNP_SUBSCRIBERCONTENT>> result = new List<List<WUNP_SUBSCRIBERCONTENT>>();
		CppArray_INT cppSrc = new CppArray_INT(src);
		List<IntPtr> src_list = new List<IntPtr>();
		// The outer array's elements are read as raw IntPtr values; each one becomes one inner
		// list, in the same order.
		new CppArray(cppSrc.ptr).ToList<IntPtr>(ref src_list);
		foreach(IntPtr ptr in src_list)
		{		
			result.Add(Subscriber_ExchangeSubscriberContents(ptr));
		}
		return result;
	}
	private static List<WUNP_SUBSCRIBERCONTENT> Subscriber_ExchangeSubscriberContents(IntPtr src)
	{
		List<WUNP_SUBSCRIBERCONTENT> result = new List<WUNP_SUBSCRIBERCONTENT>();
		List<IntPtr> src_list = new List<IntPtr>();
		// Same header-then-array step as the outer level, one level down; here each element points
		// to a single content.
		new CppArray(new CppArray_INT(src).ptr).ToList<IntPtr>(ref src_list);
		foreach(IntPtr ptr in src_list)
		{		
			// Each content struct is built from its pointer by the WUNP_SUBSCRIBERCONTENT(IntPtr)
			// constructor.
			result.Add(new WUNP_SUBSCRIBERCONTENT(ptr));
		}
		return result;
	}
	
	// コンテンツを投稿する(投稿したコンテンツは最大３０分間存在する)
	public static bool Subscriber_PostContentAsync(ref uint asyncId, ref WUNP_POSTCONTENT_PARAM pParam, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		bRet = Subscriber_PostContentAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// コンテンツを投稿する結果取得(正常終了時　ContentIDが取得できる)
	public static void Subscriber_PostContentResult(ref WUNP_ASYNCRESULT asyncResult, ref ulong contentId)
	{
		// A successful post yields the new content id as a 64-bit value.
		asyncResult.GetAsyncResultParam1<UInt64>(ref contentId);
	}
	
	// コンテンツを取得する
	public static bool Subscriber_GetContentsAsync(ref uint asyncId, ref List<WUNP_GETCONTENT_PARAM> pParam, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		WUNP_GETCONTENTS_PARAM_INT getContentParamInt = new WUNP_GETCONTENTS_PARAM_INT();
		// The list of per-request parameters becomes one native array, and the wrapper struct
		// carries the pointer to it.
		getContentParamInt.getContentParams = CppArray.ListToIntPtr(ref listIntPtr, ref pParam);
		IntPtr pParamIntPtr = CopyStruct(getContentParamInt);
		listIntPtr.Add(pParamIntPtr);
		asyncId = PublishAsyncId();
		bRet = Subscriber_GetContentsAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// コンテンツ取得結果 AsyncResultに情報が入る
	public static void Subscriber_GetContentsResult(ref WUNP_ASYNCRESULT asyncResult, ref List<List<WUNP_SUBSCRIBERCONTENT>> contents)
	{
		// The result is nested: an outer list whose entries are lists of contents.
		asyncResult.GetAsyncResultParam1<List< List<WUNP_SUBSCRIBERCONTENT> >>(ref contents);
	}
	
	// コンテンツを削除する
	public static bool Subscriber_DeleteContentAsync(ref uint asyncId, ref List<uint> topics, ulong contentId, int timeOut = 0)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		WUNP_DELETECONTENT_PARAM_INT deleteContentParamInt = new WUNP_DELETECONTENT_PARAM_INT();
		deleteContentParamInt.contentId = contentId;
		// The content id is stored by value in the wrapper; only the topic list needs an array
		// block.
		deleteContentParamInt.topics = CppArray.ListToIntPtr(ref listIntPtr, ref topics);
		IntPtr pParamIntPtr = CopyStruct(deleteContentParamInt);
		listIntPtr.Add(pParamIntPtr);
		asyncId = PublishAsyncId();
		bRet = Subscriber_DeleteContentAsyncInt(pParamIntPtr, asyncId, timeOut);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	
	//==============================
	// NEX共通
	//==============================
	
	// プラグイン情報の更新を行う、プラグイン情報が更新されるとTrueが帰ってくる
	public static bool UpdateNexPiaPlugin(ref List<WUPP_SESSION_UPDATEDATA> sessionData,
										  ref List<WUPP_TRANSPORT_RECEIVEDATA> transportData,
										  ref List<WUPP_TRANSPORT_RELIABLEBROADCAST> transportInfo,
										  ref List<List<PIA_SYNC_DATA>> syncData,
										  ref List<WUPP_CLONE_ELEMENTVALUE> cloneElement)
	{
		// Returns false only when UpdateNexPiaPluginInt fails; then the callback, transport,
		// session, sync and clone steps are all skipped and no ref list is touched this time.
		bool bRet = false;
		IntPtr src;
		src = IntPtr.Zero;
		
		bRet = UpdateNexPiaPluginInt(ref src);
		if(bRet == false)
		{//プラグイン情報の更新を行う、プラグイン情報が更新されるとTrueが帰ってくる
			return bRet;
		}
		
		// [Async]
		List<WUNP_ASYNCRESULT_INT> asyncResultIntList = new List<WUNP_ASYNCRESULT_INT>();
		// A zero src leaves the list empty, but AsyncResultCallback still runs on every successful
		// update.
		if(src != IntPtr.Zero)
		{
			CppArray nextAsync = new CppArray(src);
			nextAsync.ToList<WUNP_ASYNCRESULT_INT>(ref asyncResultIntList);
		}
		AsyncResultCallback(ref asyncResultIntList);
		
		// [Transport]
		if(Transport_IsInitialized() == true)
		{
			// Received data is appended, never cleared here, so entries from earlier calls stay in
			// the caller's list until the caller clears it.
			if(transportData == null)
				transportData = new List<WUPP_TRANSPORT_RECEIVEDATA>();
			IntPtr receiveData = IntPtr.Zero;
			// The loop runs until ReceiveData returns false. A zero pointer adds nothing but is
			// still followed by EraseData before the next receive.
			while(Transport_ReceiveData(ref receiveData) == true)
			{
				if(receiveData != IntPtr.Zero)
				{
					transportData.Add(new WUPP_TRANSPORT_RECEIVEDATA(receiveData));
				}
				Transport_EraseData();
			}
			
			// Unlike transportData, transportInfo is replaced by a fresh list on each update, so
			// it never holds entries from an earlier call.
			transportInfo = new List<WUPP_TRANSPORT_RELIABLEBROADCAST>();
			Transport_GetReliableBroadcastInfo(ref transportInfo);
		}
		
		// [Session]
		Session_Update(ref sessionData);
		
		// [Sync]
		if(Sync_IsInitialized() == true && Sync_GetSyncState() == SyncState.STATE_SYNCHRONIZED)
		{
			if(syncData == null)
				syncData = new List<List<PIA_SYNC_DATA>>();
			// The outer list grows to the station count but never shrinks. For example, with 3
			// stations and an empty syncData, three empty inner lists are added.
			for(int i = 0; i < Transport_GetStationCount(); i++)
			{
				while(syncData.Count <= i)
					syncData.Add(new List<PIA_SYNC_DATA>());
				// j runs over the configured data units. For example, if only unit 2 succeeds on
				// an empty inner list, two zero entries are padded in first and then index 2 is
				// set.
				for(int j = 0; j < s_Sync_Setting.dataUnitSize.Length; j++)
				{
					PIA_SYNC_DATA data = new PIA_SYNC_DATA(0);
					// When Sync_GetSyncData returns false, the slot keeps whatever value it held
					// from an earlier call.
					if(Sync_GetSyncData((int)i, (uint)j, ref data) == true)
					{
						while(syncData[i].Count <= j)
							syncData[i].Add(new PIA_SYNC_DATA(0));
						syncData[i][j] = data;
					}
				}
			}
		}
		
		// [Clone]
		if(Clone_IsInitialized() == true)
		{
			// The locals are reused across iterations; each successful Clone_GetElement overwrites
			// all of them before they are copied into a new WUPP_CLONE_ELEMENTVALUE.
			uint		elementId = 0;
			uint		cloneId = 0;
			uint		stationIdx = 0;
			uint		cloneType = 0;
			uint		elementType = 0;
			uint		elementNo = 0;
			int			notifyType = 0;
			
			if(cloneElement == null)
				cloneElement = new List<WUPP_CLONE_ELEMENTVALUE>();
			// Elements are drained until Clone_GetElement returns false, and each one is appended
			// to cloneElement, which is never cleared here.
			while(Clone_GetElement(ref elementId, ref cloneId, ref stationIdx, ref cloneType, ref elementType, ref elementNo, ref notifyType) == true)
			{
				WUPP_CLONE_ELEMENTVALUE data = new WUPP_CLONE_ELEMENTVALUE();
				data.elementId			= elementId;
				// The native values come back as uint and are cast through int to their enum
				// types.
				data.cloneType			= (CloneKind)(int)cloneType;
				data.elementType		= (CloneElementKind)(int)elementType;
				data.elementTypeNo		= (WiiUNexPluginUser.WUPP_USERCLONE_TYPENUM)(int)elementNo;
				data.cloneId			= cloneId;
				data.stationIdx			= stationIdx;
				
				// The ids and types are filled in first because data is passed by ref and its
				// value is read according to notifyType.
				Clone_GetElementValue(ref data, notifyType);
				cloneElement.Add(data);
			}
		}
		
		
		// Reaching this point means UpdateNexPiaPluginInt succeeded, so this is true.
		return bRet;
	}
	
	
	//==============================
	// Clone系
	//==============================
	
	// 初期化を行う
	public static bool Clone_Initialize(ref uint asyncId, ref WUPP_CLONE_SETTING pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		// Clone calls take the async id first and have no timeout argument, unlike the ranking and
		// subscriber calls.
		IntPtr pParamIntPtr = pParam.ExchangeIntPtr(ref listIntPtr);
		asyncId = PublishAsyncId();
		bRet = Clone_InitializeInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// 終了処理を行う
	public static bool Clone_Finalize(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		// Finalize, Start, Stop and RegulateClock marshal nothing; they only publish an id and
		// pass it on.
		return Clone_FinalizeInt(asyncId);
	}
	// データの同期を開始する
	public static bool Clone_Start(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		return Clone_StartCloneInt(asyncId);
	}
	// データの同期を終了する
	public static bool Clone_Stop(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		return Clone_StopInt(asyncId);
	}
	// クローンのクロック補正を行う
	public static bool Clone_RegulateClock(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		return Clone_RegulateClockInt(asyncId);
	}
	// クローンを作成する
	public static bool Clone_CreateClone(ref uint asyncId, List<WUPP_CLONE_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_PARAM_INT> pParamInt = new List<WUPP_CLONE_PARAM_INT>();
		// Each public parameter is converted to its WUPP_CLONE_PARAM_INT form before marshalling;
		// pParam is not passed by ref here, and a null list throws on the foreach.
		foreach(WUPP_CLONE_PARAM cloneParam in pParam)
		{
			pParamInt.Add(new WUPP_CLONE_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_CreateCloneInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// クローンを登録する
	public static bool Clone_RegisterClone(ref uint asyncId, List<WUPP_CLONE_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_PARAM_INT> pParamInt = new List<WUPP_CLONE_PARAM_INT>();
		foreach(WUPP_CLONE_PARAM cloneParam in pParam)
		{
			// Same conversion and marshalling as Clone_CreateClone; only the native entry point
			// differs.
			pParamInt.Add(new WUPP_CLONE_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_RegisterCloneInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// クローンを登録解除する
	public static bool Clone_UnregisterClone(ref uint asyncId, List<WUPP_CLONE_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_PARAM_INT> pParamInt = new List<WUPP_CLONE_PARAM_INT>();
		foreach(WUPP_CLONE_PARAM cloneParam in pParam)
		{
			// Same conversion as creation and registration, so the same parameter layout is used
			// to unregister.
			pParamInt.Add(new WUPP_CLONE_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_UnregisterCloneInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// クローンを全て登録解除する
	public static bool Clone_UnregisterAllClone(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		// No list is needed because the native call applies to every registered clone.
		return Clone_UnregisterAllCloneInt(asyncId);
	}
	// クローンを削除する
	public static bool Clone_DeleteClone(ref uint asyncId, ref List<WUPP_CLONE_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_PARAM_INT> pParamInt = new List<WUPP_CLONE_PARAM_INT>();
		foreach(WUPP_CLONE_PARAM cloneParam in pParam)
		{
			// Unlike the create and register calls, this method takes the list by ref, but the
			// marshalling is the same.
			pParamInt.Add(new WUPP_CLONE_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_DeleteCloneInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// クローンを全て削除する
	public static bool Clone_DeleteAllClone(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		// As with Clone_UnregisterAllClone, only the async id is sent.
		return Clone_DeleteAllCloneInt(asyncId);
	}

	// 要素を登録する
	public static bool Clone_RegisterElement(ref uint asyncId, ref List<WUPP_CLONE_ELEMENT_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_ELEMENT_PARAM_INT> pParamInt = new List<WUPP_CLONE_ELEMENT_PARAM_INT>();
		foreach(WUPP_CLONE_ELEMENT_PARAM cloneParam in pParam)
		{
			// Each element parameter becomes a WUPP_CLONE_ELEMENT_PARAM_INT before it is written
			// into the native array.
			pParamInt.Add(new WUPP_CLONE_ELEMENT_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_RegisterElementInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// 要素を登録解除する
	public static bool Clone_UnregisterElement(ref uint asyncId, ref List<WUPP_CLONE_UNREGISTERELEMENT_PARAM> pParam)
	{
		bool bRet;
		List<IntPtr> listIntPtr = new List<IntPtr>();
		List<WUPP_CLONE_ELEMENT_PARAM_INT> pParamInt = new List<WUPP_CLONE_ELEMENT_PARAM_INT>();
		foreach(WUPP_CLONE_UNREGISTERELEMENT_PARAM cloneParam in pParam)
		{
			// Unregister parameters are converted into the same WUPP_CLONE_ELEMENT_PARAM_INT type
			// used for registration, so both calls share one native layout.
			pParamInt.Add(new WUPP_CLONE_ELEMENT_PARAM_INT(cloneParam));
		}
		IntPtr pParamIntPtr = CppArray.ListToIntPtr(ref listIntPtr, ref pParamInt);
		asyncId = PublishAsyncId();
		bRet = Clone_UnregisterElementInt(asyncId, pParamIntPtr);
		foreach(IntPtr ptr in listIntPtr)
		{
			Util_UnmanagedManager.FreeHGlobal(ptr, true);
		}
		return bRet;
	}
	// 要素を全て登録解除する
	public static bool Clone_UnregisterAllElement(ref uint asyncId)
	{
		asyncId = PublishAsyncId();
		// As with the other All calls, nothing is marshalled and only the id is passed.
		return Clone_UnregisterAllElementInt(asyncId);
	}


	// クローンをロックして、クローンへの書き込み操作の操作権取得する
	public static bool Clone_TryLock(ref uint asyncId, uint cloneId)
	{
		asyncId = PublishAsyncId();
		// The clone id is passed by value with the async id; the lock outcome arrives later
		// through the async result for this id.
		return Clone_TryLockInt(asyncId, cloneId);
	}
}
