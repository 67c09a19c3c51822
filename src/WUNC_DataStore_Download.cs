/*
 * Wraps the WiiUNexPlugin DataStore download requests (search, get, delete, meta, persistence,
 * rating and password) as a Unity component, and builds their request structs from
 * inspector-serialized fields. Each public Async method checks that the caller gave a callback,
 * calls Clone on the argument, passes the result through CoreBefore, starts the plugin request,
 * and hands the plugin's bool to CoreAfter. Results come back through innerCoreCallback, which
 * switches on the argument's asyncNum and either re-enters the matching Async method or reads the
 * plugin result and calls the caller's typed callback. The GetGetMetaList methods collect get-meta
 * structs from direct child objects whose m_DataListObject flag is set, capped at
 * BATCH_PROCESSING_CAPACITY.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 *  WUNC_DataStore_Download.
 *  Dataストア
 */
public class WUNC_DataStore_Download : WUNC_DataStore_Core
{
	/// <summary>
	/// The five Unity lifecycle overrides in this class do nothing but call the WUNC_DataStore_Core
	/// versions, so startup, per-frame and quit work all happen in the base class.
	/// </summary>
	public override void Awake()
	{
		// 継承元処理.
		base.Awake();	
	}

	public override void Start()
	{
		// 継承元処理.
		base.Start();	
	}

	public override void OnApplicationQuit()
	{
		// 継承元処理.
		base.OnApplicationQuit();	
	}

	public override void Update()
	{
		// 継承元処理.
		base.Update();	
	}

	public override void LateUpdate()
	{
		// 継承元処理.
		base.LateUpdate();	
	}

	/**
	 * Searchの引数.
	 */
	public class SEARCHDATA_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// Passed by ref to DataStore_SearchObjectAsync; GetSearchParam is the helper in this class
		/// that fills it from the serialized search fields.
		/// </summary>
		public WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM    param;
		/// <summary>
		/// Handed unchanged to the plugin call as its timeout argument; this wrapper does no timing
		/// of its own.
		/// </summary>
		public int                                        timeOut;
		/// <summary>
		/// Must be non-null or SearchDataAsync logs and returns without starting anything. On
		/// failure it still runs, with a freshly constructed search result that the plugin has not
		/// filled.
		/// </summary>
		public SearchDataCB                               callback;		
	}

	/**
	 * Search Light の引数.
	 */
	public class SEARCHDATA_LIGHT_ARG : WUNC_Core.CORE_ARG
	{
		public WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM    param;
		public int                                        timeOut;
		/// <summary>
		/// Checked the same way as in SEARCHDATA_ARG; innerCoreCallback reads the light result into
		/// a WUNP_DATASTORESEARCHRESULT, so both search variants report through the same struct
		/// type.
		/// </summary>
		public SearchDataLightCB                          callback;		
	}

	/**
	 * GetData の引数.
	 */
	public class GETDATA_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// Any value the caller sets is overwritten, because GetDataAsync replaces it with the
		/// parsed m_GetBufferSize. innerCoreCallback then allocates the receive array at this size
		/// before reading the object.
		/// </summary>
		public uint                                       bufSize;
		public WiiUNexPlugin.WUNP_DATASTOREGETPARAM       param;
		public int                                        timeOut;
		/// <summary>
		/// Receives null in place of the byte array when the request failed, because the array is
		/// only allocated when ret is true.
		/// </summary>
		public GetDataCB                                  callback;		
	}

	/**
	 * DeleteData の引数.
	 */
	public class DELETEDATA_ARG: WUNC_Core.CORE_ARG
	{
		public WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM    param;
		public int                                        timeOut;
		/// <summary>
		/// Called with only the success flag and the async result; a delete has no payload to read
		/// back.
		/// </summary>
		public DeleteDataCB                               callback;		
	}

	/**
	 * DeleteDataByList の引数.
	 */
	public class DELETEDATA_BYLIST_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// A batch struct passed by ref to DataStore_DeleteObjectAsyncByDataList; per-item outcomes
		/// come back as the results list in the callback.
		/// </summary>
		public WiiUNexPlugin.WUNP_DATASTOREDELETEDATALIST param;
		public int                                        timeOut;
		public DeleteDataByListCB                         callback;		
	}

	/**
	 * GetMeta の引数.
	 */
	public class GETMETA_ARG: WUNC_Core.CORE_ARG
	{
		public WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM   param;
		public int                                        timeOut;
		/// <summary>
		/// When ret is false it receives a default-constructed WUNP_DATASTOREMETAINFO, so callers
		/// must check ret before trusting its fields.
		/// </summary>
		public GetMetaCB                                  callback;		
	}

	/**
	 * GetMetaByList の引数.
	 */
	public class GETMETA_BYLIST_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// This batch struct can be filled by GetGetMetaListParam, GetGetMetaListParamRange or
		/// GetGetMetaListParamIndex from flagged child objects.
		/// </summary>
		public WiiUNexPlugin.WUNP_DATASTOREGETMETADATALIST param;
		public int                                        timeOut;
		/// <summary>
		/// Receives the per-item results list and the info list as separate lists, both empty when
		/// ret is false.
		/// </summary>
		public GetMetaByListCB                            callback;		
	}

	/**
	 * GetPersistence の引数.
	 */
	public class GETPERSISTENCE_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// Passed by value with slotId to DataStore_GetPersistenceInfoAsync; this request has no
		/// param struct.
		/// </summary>
		public uint                                       principalId;
		public ushort                                     slotId;
		public int                                        timeOut;
		public GetPersistenceCB                           callback;		
	}

	/**
	 * GetPersistenceByList の引数.
	 */
	public class GETPERSISTENCE_BYLIST_ARG: WUNC_Core.CORE_ARG
	{
		public uint                                       principalId;
		/// <summary>
		/// Passed to the plugin as the list object itself; nothing here checks its length or
		/// nullness.
		/// </summary>
		public List<ushort>                               slotIdList;
		public int                                        timeOut;
		public GetPersistenceByListCB                     callback;		
	}

	/**
	 * GetRating の引数.
	 */
	public class GETRATING_ARG: WUNC_Core.CORE_ARG
	{
		public WiiUNexPlugin.WUNP_DATASTORERATINGTARGET         param;
		/// <summary>
		/// Given to DataStore_GetRatingAsync next to the rating target struct.
		/// </summary>
		public ulong                                      accessPassword;
		public int                                        timeOut;
		public GetRatingCB                                callback;		
	}

	/**
	 * GetRatingByDataList の引数.
	 */
	public class GETRATING_BYDATALIST_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// Passed by ref to DataStore_GetRatingAsyncByDataList.
		/// </summary>
		public List<ulong>                                dataIdList;
		public int                                        timeOut;
		public GetRatingByDataListCB                      callback;		
	}
	
	/**
	 * GetPass の引数.
	 */
	public class GETPASS_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// The only input of the single password request besides the timeout.
		/// </summary>
		public ulong                                      dataId;
		public int                                        timeOut;
		public GetPassCB                                  callback;		
	}

	/**
	 * GetPassByList の引数.
	 */
	public class GETPASS_BYLIST_ARG: WUNC_Core.CORE_ARG
	{
		/// <summary>
		/// Passed by ref to DataStore_GetPasswordInfoAsyncByDataList.
		/// </summary>
		public List<ulong>                                dataIdList;
		public int                                        timeOut;
		public GetPassByListCB                            callback;		
	}
	
	
	/**
	 * Searchのコールバック.
	 */
	public delegate void SearchDataCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT result );

	/**
	 * Search lightのコールバック.
	 */
	public delegate void SearchDataLightCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT result );	

	/**
	 * GetDataのコールバック.
	 */
	public delegate void GetDataCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, byte[] buf );

	/**
	 * DeleteDataのコールバック.
	 */
	public delegate void DeleteDataCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult );

	/**
	 * DeleteDataByListのコールバック.
	 */
	public delegate void DeleteDataByListCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results );	

	/**
	 * GetMetaのコールバック.
	 */
	public delegate void GetMetaCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTOREMETAINFO result );

	/**
	 * GetMetaのコールバック.
	 */
	public delegate void GetMetaByListCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO> infoList );

	/**
	 * GetPersistenceのコールバック.
	 */
	public delegate void GetPersistenceCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO result );

	/**
	 * GetPersistenceByListのコールバック.
	 */
	public delegate void GetPersistenceByListCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO> infoList );

	/**
	 * GetRatingのコールバック.
	 */
	public delegate void GetRatingCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTORERATINGINFO result );

	/**
	 * GetRatingByDataListのコールバック.
	 */
	public delegate void GetRatingByDataListCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> infoList );

	/**
	 * GetPassのコールバック.
	 */
	public delegate void GetPassCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO result );

	/**
	 * GetPassByListのコールバック.
	 */
	public delegate void GetPassByListCB( bool ret, WUNC_Core.ASYNCRESULT asyncResult, List<WiiUNexPlugin.WUNP_DATASTORERESULT> results, List<WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO> infoList );
	
	
	/**
	 * Dataの検索
	 */
	public void SearchDataAsync(SEARCHDATA_ARG arg)
	{
		bool ret = false;
		// With no callback the request stops before CoreBefore. The error is only logged and no
		// callback of any kind runs, so the caller gets no other notice.
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::SearchDataAsync: Error! no callback");
			return;
		}
		// From here on only tmpArg is used. It is what CoreBefore, the plugin call and
		// innerCoreCallback see, and innerCoreCallback casts it back to SEARCHDATA_ARG, so the
		// Clone type argument must match the class.
		SEARCHDATA_ARG tmpArg = arg.Clone<SEARCHDATA_ARG>();

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECT, tmpArg ) == false ) {
			// A false from CoreBefore ends the call without starting the plugin request.
			// innerCoreCallback re-enters this method with the same arg when it receives the
			// before-in-thread case with ret true.
			return;
		}
		
		// The plugin writes the request's id into tmpArg.asyncId through ref. Its bool return goes
		// straight to CoreAfter, which gets it whether it is true or false.
		ret = WiiUNexPlugin.DataStore_SearchObjectAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// Runs after CoreAfter whatever ret was; both search methods pass 14.
		GuidelineSafeDataStore(14);
	}


	/**
	 * Dataの検索Light
	 */
	public void SearchDataLightAsync(SEARCHDATA_LIGHT_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::SearchDataLightAsync: Error! no callback");
			return;
		}
		// innerCoreCallback casts the argument back to SEARCHDATA_LIGHT_ARG, so it must stay this
		// type.
		SEARCHDATA_LIGHT_ARG tmpArg = arg.Clone<SEARCHDATA_LIGHT_ARG>();

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECTLIGHT, tmpArg ) == false ) {
			return;
		}
		
		// Same flow as SearchDataAsync but a different plugin entry point and a different
		// asyncNum, which routes the result to the light branch of innerCoreCallback.
		ret = WiiUNexPlugin.DataStore_SearchObjectLightAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		GuidelineSafeDataStore(14);
	}	

	/**
	 * Data取得.
	 */
	public void GetDataAsync(GETDATA_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetDataAsync: Error! no callback");
			return;
		}
		// The receive size comes from the serialized string m_GetBufferSize, not from arg.bufSize.
		// With the default "204800" this gives 204800; a value such as "abc" or "-1" fails
		// uint.TryParse.
		uint bufSize = 0;
		if( uint.TryParse( m_GetBufferSize, out bufSize ) == false ) {
			bufSize = 0;
			WUNC_Core.WUNC_LOG("WUNC::GetDataAsync: Error! Invalid buf Size");
			// A size that will not parse ends the request after a log line, before Clone and
			// CoreBefore, and the callback is never called.
			return;			
		}
		GETDATA_ARG tmpArg = arg.Clone<GETDATA_ARG>();
		// The parsed size is stored on the clone so that innerCoreCallback, which only receives
		// the arg, can size the byte array later.
		tmpArg.bufSize = bufSize;

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETOBJECT, tmpArg ) == false ) {
			return;
		}
		
		// Unlike the other requests, GetObject also receives the buffer size.
		ret = WiiUNexPlugin.DataStore_GetObjectAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.bufSize, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// GetDataAsync passes 6 here.
		GuidelineSafeDataStore(6);
	}


	/**
	 * Data削除
	 */
	public void DeleteDataAsync(DELETEDATA_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::DeleteDataAsync: Error! no callback");
			return;
		}
		// innerCoreCallback casts back to DELETEDATA_ARG; the argument type and the asyncNum
		// passed to CoreBefore must stay paired.
		DELETEDATA_ARG tmpArg = arg.Clone<DELETEDATA_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT, tmpArg ) == false ) {
			return;
		}
		
		// The delete param struct is passed by ref; InitDeleteParam can reset its dataId and
		// updatePassword to 0 before use.
		ret = WiiUNexPlugin.DataStore_DeleteObjectAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// Both delete methods pass 3.
		GuidelineSafeDataStore(3);
	}


	/**
	 * Data削除(By List)
	 */
	public void DeleteDataByDataListAsync(DELETEDATA_BYLIST_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::DeleteDataByDataListAsync: Error! no callback");
			return;
		}
		// The by-list delete keeps its own asyncNum, so its result is read as a list in
		// innerCoreCallback, not through the single-delete branch.
		DELETEDATA_BYLIST_ARG tmpArg = arg.Clone<DELETEDATA_BYLIST_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT_DATALIST, tmpArg ) == false ) {
			return;
		}
		
		// The whole data list struct is sent in one request.
		ret = WiiUNexPlugin.DataStore_DeleteObjectAsyncByDataList(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		GuidelineSafeDataStore(3);
	}
	
	/**
	 * Metaデータ取得
	 */
	public void GetMetaAsync(GETMETA_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetMetaAsync: Error! no callback");
			return;
		}
		// Same check, Clone, CoreBefore, plugin and CoreAfter order as the other requests.
		GETMETA_ARG tmpArg = arg.Clone<GETMETA_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA, tmpArg ) == false ) {
			return;
		}
		
		// param is usually filled beforehand by GetGetMetaParam.
		ret = WiiUNexPlugin.DataStore_GetMetaAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// Both meta methods pass 4.
		GuidelineSafeDataStore(4);
	}
	
	
	/**
	 * Metaデータ取得(By List)
	 */
	public void GetMetaByDataListAsync(GETMETA_BYLIST_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetMetaByDataListAsync: Error! no callback");
			return;
		}
		// The by-list variant is paired with WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST, which makes
		// innerCoreCallback return two parallel lists.
		GETMETA_BYLIST_ARG tmpArg = arg.Clone<GETMETA_BYLIST_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST, tmpArg ) == false ) {
			return;
		}
		
		// The data list argument is commonly built by one of the GetGetMetaList methods from child
		// objects.
		ret = WiiUNexPlugin.DataStore_GetMetaAsyncByDataList(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		GuidelineSafeDataStore(4);
	}	
	
	/**
	 * 永続化データ取得
	 */
	public void GetPersistenceAsync(GETPERSISTENCE_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetPersistenceAsync: Error! no callback");
			return;
		}
		// Persistence lookups take a principal id and slot id directly rather than a param struct.
		GETPERSISTENCE_ARG tmpArg = arg.Clone<GETPERSISTENCE_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO, tmpArg ) == false ) {
			return;
		}
		
		// principalId and slotId are passed by value; only asyncId is written back.
		ret = WiiUNexPlugin.DataStore_GetPersistenceInfoAsync(ref tmpArg.asyncId, tmpArg.principalId, tmpArg.slotId, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// Both persistence methods pass 13.
		GuidelineSafeDataStore(13);
	}
	

	/**
	 * 永続化データ取得(By List)
	 */
	public void GetPersistenceByDataListAsync(GETPERSISTENCE_BYLIST_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetPersistenceAsync By List: Error! no callback");
			return;
		}
		// The log text above names GetPersistenceAsync but the request made here is the by-list
		// one.
		GETPERSISTENCE_BYLIST_ARG tmpArg = arg.Clone<GETPERSISTENCE_BYLIST_ARG>();
		
		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO_DATALIST, tmpArg ) == false ) {
			return;
		}
		
		// One principal id is sent with the whole slot id list.
		ret = WiiUNexPlugin.DataStore_GetPersistenceInfoAsyncByDataList(ref tmpArg.asyncId, tmpArg.principalId, tmpArg.slotIdList, tmpArg.timeOut );

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		GuidelineSafeDataStore(13);
	}	


	/**
	 * レーティングデータ取得
	 */
	public void GetRatingAsync(GETRATING_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetRatingAsync: Error! no callback");
			return;
		}
		// The clone carries accessPassword through to the plugin call.
		GETRATING_ARG tmpArg = arg.Clone<GETRATING_ARG>();		

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING, tmpArg ) == false ) {
			return;
		}
		
		// The rating target is passed by ref and the access password by value.
		ret = WiiUNexPlugin.DataStore_GetRatingAsync(ref tmpArg.asyncId, ref tmpArg.param, tmpArg.accessPassword, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		// Both rating methods pass 1.
		GuidelineSafeDataStore(1);
	}


	/**
	 * レーティングデータ取得(By List)
	 */
	public void GetRatingByDataListAsync(GETRATING_BYDATALIST_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetRatingByDataListAsync: Error! no callback");
			return;
		}
		// Only data ids are sent; no access password is part of this request.
		GETRATING_BYDATALIST_ARG tmpArg = arg.Clone<GETRATING_BYDATALIST_ARG>();		

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING_DATALIST, tmpArg ) == false ) {
			return;
		}
		
		// innerCoreCallback reads this request's result with DataStore_RateObjectByDataListResult.
		ret = WiiUNexPlugin.DataStore_GetRatingAsyncByDataList(ref tmpArg.asyncId, ref tmpArg.dataIdList, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
		
		GuidelineSafeDataStore(1);
	}	


	/**
	 * パスワード取得
	 */
	public void GetPassAsync(GETPASS_ARG arg )
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetPassAsync: Error! no callback");
			return;
		}
		// The password requests follow the same order but end after CoreAfter without calling
		// GuidelineSafeDataStore.
		GETPASS_ARG tmpArg = arg.Clone<GETPASS_ARG>();

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO, tmpArg ) == false ) {
			return;
		}
		
		// dataId is passed by value; asyncId is the only value written back.
		ret = WiiUNexPlugin.DataStore_GetPasswordInfoAsync(ref tmpArg.asyncId, tmpArg.dataId, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
	}


	/**
	 * パスワード取得(By List)
	 */
	public void GetPassByDataListAsync(GETPASS_BYLIST_ARG arg)
	{
		bool ret = false;
		if( arg.callback == null ) {
			WUNC_Core.WUNC_LOG("WUNC::GetPassAsync By List: Error! no callback");
			return;
		}
		// innerCoreCallback casts back to GETPASS_BYLIST_ARG for this asyncNum.
		GETPASS_BYLIST_ARG tmpArg = arg.Clone<GETPASS_BYLIST_ARG>();

		//（スレッド処理前の）コールバック.
		if( CoreBefore( WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO_DATALIST, tmpArg ) == false ) {
			return;
		}
		
		// The data id list is passed by ref along with the asyncId.
		ret = WiiUNexPlugin.DataStore_GetPasswordInfoAsyncByDataList(ref tmpArg.asyncId, ref tmpArg.dataIdList, tmpArg.timeOut);

		//（スレッド処理後の）コールバック.
		CoreAfter( ret, tmpArg );
	}		
	
	// -------------------------------------
	// Configure.
	// -------------------------------------

	/// <summary>
	/// Gets or sets the used data list object.
	/// true: Use As a List Object
	/// Do not attach any components from the Data Store Object.
	/// </summary>
	public bool m_DataListObject = false;
	
	/**
	 * 検索用のパラメータを格納する構造体の内容
	 * を初期化.
	 */
	public void ResetSearchResult(ref WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT pResult)
	{
		// Resets a search result to empty: count 0, a new empty meta info list, and the exact
		// total count type.
		pResult.totalCount = 0;		
		// A new list is assigned rather than clearing the old one, so any list the caller still
		// holds from before keeps its items.
		pResult.dataStoreMetaInfos = new List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO>();	
		pResult.totalCountType = WiiUNexPlugin.SearchResultTotalCountType.SEARCH_RESULT_TOTAL_EXACT;
	}

	/**
	 * DataストアのGetの際のパラメータを格納する構造体の
	 * 内容を初期化.
	 */
	public void InitGetParam(ref WiiUNexPlugin.WUNP_DATASTOREGETPARAM pParam)
	{
		// Sets up a get by data id with no persistence target: data id 0, owner 0, slot 0xFFFF
		// (the same slot value GetGetMetaParam uses), and password 0.
		pParam.dataId = 0;
		pParam.persistenceTarget = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCETARGET();
		pParam.persistenceTarget.ownerId = 0;
		pParam.persistenceTarget.persistenceSlotId = 0xFFFF;
		pParam.accessPassword = 0;
	}


	/**
	 * DataストアのDeleteの際のパラメータを格納する構造体の
	 * 内容を初期化.
	 */
	public void InitDeleteParam(ref WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM pParam)
	{
		// Both fields are zeroed; the caller sets dataId before the delete is sent.
		pParam.dataId = 0;
		pParam.updatePassword = 0;
	}


	/**
	 * Dataストアの検索の際に使用するパラメータを取得する.
	 */
	public void GetSearchParam(ref WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM pSearchParam)
	{
		// The serialized enums are cast straight to plugin enums, so SEARCH_TYPE, OWNER_TYPE,
		// SORT_ORDER and SORT_ORDER_COLUMN must keep numeric values that match the plugin's.
		pSearchParam.searchType = (WiiUNexPlugin.SearchType)m_SearchType;
		
		UInt32 tmp = 0;
		// ownerIds is only replaced when the serialized list has entries. With an empty list the
		// field keeps whatever the caller's struct already held.
		if( m_OwnerIdList.Count > 0 ) {
			pSearchParam.ownerIds = new List<UInt32>();
			for( int i = 0; i < m_OwnerIdList.Count; i++ ) {
				// An entry that will not parse is sent as 0, not skipped; ["123", "x"] becomes
				// [123, 0], so the list length always matches m_OwnerIdList.
				if( uint.TryParse( m_OwnerIdList[i], out tmp )==false) {
					tmp = 0;
				}
				pSearchParam.ownerIds.Add(tmp);
			}
		}
		
		pSearchParam.ownerType = (WiiUNexPlugin.SearchTarget)m_OwnerType;
		
		// Destination ids follow the same rules as owner ids: the list is built only if there are
		// entries, and bad strings become 0.
		if( m_DestIDList.Count > 0 ) {
			pSearchParam.destinationIds = new List<uint>();
			for( int i = 0; i < m_DestIDList.Count; i++ ) {
				if( uint.TryParse( m_DestIDList[i], out tmp )==false) {
					tmp = 0;
				}
				pSearchParam.destinationIds.Add( tmp );
			}
		}
		
		// With m_DataTypeEnable off the data type is 0xFFFF. With it on, m_DataType is cast to
		// ushort, so 70000 becomes 4464 in an unchecked context.
		pSearchParam.dataType = 0xFFFF;
		if( m_DataTypeEnable ) {
			pSearchParam.dataType = (ushort)m_DataType;
		}
		
		// Each date bound starts as InitialInvalid and is replaced only when its flag is set. The
		// year is cast to short and the other parts to byte, so a serialized 300 would become 44.
		pSearchParam.createdAfter = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if( m_CreatedAfter ) {
			pSearchParam.createdAfter =
				new WiiUNexPlugin.WUNP_DATETIME((short)m_CreatedAfterYear,(byte)m_CreatedAfterMonth,(byte)m_CreatedAfterDay,
				                                (byte)m_CreatedAfterHour,(byte)m_CreatedAfterMinute,(byte)m_CreatedAfterSecond);
		}
		
		// Same pattern for the created-before bound, using its own six serialized fields.
		pSearchParam.createdBefore = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if( m_CreatedBefore ) {
			pSearchParam.createdBefore =
				new WiiUNexPlugin.WUNP_DATETIME((short)m_CreatedBeforeYear,(byte)m_CreatedBeforeMonth,(byte)m_CreatedBeforeDay,
				                                (byte)m_CreatedBeforeHour,(byte)m_CreatedBeforeMinute,(byte)m_CreatedBeforeSecond);
		}
		
		// Same pattern for the updated-after bound.
		pSearchParam.updatedAfter = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if( m_UpdatedAfter ) {
			pSearchParam.updatedAfter =
				new WiiUNexPlugin.WUNP_DATETIME((short)m_UpdatedAfterYear,(byte)m_UpdatedAfterMonth,(byte)m_UpdatedAfterDay,
				                                (byte)m_UpdatedAfterHour,(byte)m_UpdatedAfterMinute,(byte)m_UpdatedAfterSecond);
		}
		
		// Same pattern for the updated-before bound.
		pSearchParam.updatedBefore = WiiUNexPlugin.WUNP_DATETIME.InitialInvalid;
		if( m_UpdatedBefore ) {
			pSearchParam.updatedBefore =
				new WiiUNexPlugin.WUNP_DATETIME((short)m_UpdatedBeforeYear,(byte)m_UpdatedBeforeMonth,(byte)m_UpdatedBeforeDay,
				                                (byte)m_UpdatedBeforeHour,(byte)m_UpdatedBeforeMinute,(byte)m_UpdatedBeforeSecond);
		}
		
		pSearchParam.sortOrderColumn = (WiiUNexPlugin.SearchSortColumn)m_SortOrderColumn;
		pSearchParam.sortOrder = (WiiUNexPlugin.SearchSortOrder)m_SortOrder;
		// With m_ResultAnyOffset set the offset is 0xFFFFFFFF regardless of m_ResultOffset.
		// Otherwise the string is parsed, and a bad string gives offset 0, the first result.
		if( m_ResultAnyOffset == false ) {
			UInt32 offset = 0;
			if( uint.TryParse( m_ResultOffset, out offset ) == false ) {
				offset = 0;
			}
			pSearchParam.resultRange.offset = offset;
		} else {
			pSearchParam.resultRange.offset = 0xFFFFFFFF;
		}
		// m_ResultSize is an int cast to uint; the default 20 stays 20, while -1 would become
		// 4294967295 in an unchecked context.
		pSearchParam.resultRange.size = (uint)m_ResultSize;
		
		// Each RESULT_FLAG bit is copied to the same bit of resultOption. For example, TAGS |
		// METABINARY gives 0x5, and RESULT_FLAG_ALL gives 0xF.
		UInt32 resultOption = 0;
		if( ( m_ResultOption & RESULT_FLAG.TAGS ) == RESULT_FLAG.TAGS ) {
			resultOption |= 0x00000001;
		}
		if( ( m_ResultOption & RESULT_FLAG.RATINGS ) == RESULT_FLAG.RATINGS ) {
			resultOption |= 0x00000002;
		}
		if( ( m_ResultOption & RESULT_FLAG.METABINARY ) == RESULT_FLAG.METABINARY ) {
			resultOption |= 0x00000004;
		}
		if( ( m_ResultOption & RESULT_FLAG.PERMITTED_IDS ) == RESULT_FLAG.PERMITTED_IDS ) {
			resultOption |= 0x00000008;
		}		
		pSearchParam.resultOption = resultOption;

		// As with the id lists, tags is only replaced when there are serialized tags.
		if( m_TagTextList.Count > 0 ) {
			pSearchParam.tags = new List<string>();
			for( int i = 0; i < m_TagTextList.Count; i++ ) {
				// Tags longer than 24 characters are cut to 24, and the cut is written back into
				// m_TagTextList itself, so the serialized list is shortened as well as the
				// request.
				if( m_TagTextList[i].Length > 24 ) {
					m_TagTextList[i] = m_TagTextList[i].Remove(24);
				}
				pSearchParam.tags.Add( m_TagTextList[i] );
			}
		}
		
		UInt32 miniRatingFreq = 0;
		// An empty or non-numeric m_MinimalratingFrequency gives 0.
		if( uint.TryParse( m_MinimalratingFrequency, out miniRatingFreq ) == false ) {
			miniRatingFreq = 0;
		}
		pSearchParam.minimalRatingFrequency = miniRatingFreq;		
		pSearchParam.totalCountEnabled = m_TotalCountEnabled;
		pSearchParam.useCache = m_UseCache;
	}

	/**
	 * Dataストアのget_meta取得の際のパラメータを格納する構
	 * 造体の内容を取得.
	 */
	public void GetGetMetaParam(ref WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM pGetMetaParam)
	{
		// Starts from data id 0, an owner of 0, slot 0xFFFF and password 0; only resultOption
		// depends on the component's serialized m_ResultOption.
		pGetMetaParam.dataId = 0;
		pGetMetaParam.persistenceTarget = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCETARGET();
		pGetMetaParam.persistenceTarget.ownerId = 0;
		pGetMetaParam.persistenceTarget.persistenceSlotId = 0xFFFF;
		// The same bit mapping as in GetSearchParam, cast to the plugin's ResultFlag type at the
		// end.
		UInt32 resultOption = 0;
		if( ( m_ResultOption & RESULT_FLAG.TAGS ) == RESULT_FLAG.TAGS ) {
			resultOption |= 0x00000001;
		}
		if( ( m_ResultOption & RESULT_FLAG.RATINGS ) == RESULT_FLAG.RATINGS ) {
			resultOption |= 0x00000002;
		}
		if( ( m_ResultOption & RESULT_FLAG.METABINARY ) == RESULT_FLAG.METABINARY ) {
			resultOption |= 0x00000004;
		}
		if( ( m_ResultOption & RESULT_FLAG.PERMITTED_IDS ) == RESULT_FLAG.PERMITTED_IDS ) {
			resultOption |= 0x00000008;
		}	
		pGetMetaParam.resultOption = (WiiUNexPlugin.ResultFlag)resultOption;
		pGetMetaParam.accessPassword = 0;
	}

	/**
	 * Dataストア
	 * リストオブジェクト.
	 */
	void GetChildObjectList(ref List<WUNC_DataStore_Download> childObjList)
	{
		// A null list is left alone and nothing is collected.
		if(childObjList==null) return;
		// Only direct children are scanned, in transform order; grandchildren and the object
		// itself are not included.
		for (int i = 0; i < transform.childCount; i++){
			GameObject child = transform.GetChild(i).gameObject;
			WUNC_DataStore_Download dataObj = child.GetComponent<WUNC_DataStore_Download>();
			// Children without this component, or with it but with m_DataListObject off, are
			// skipped, so the index in the list can differ from the child's sibling index.
			if( dataObj!=null && dataObj.m_DataListObject){
				childObjList.Add(dataObj);
			}
		}
	}
	
	/**
	 * Dataストア
	 * レスポンス情報取得型リストオブジェクト更新.
	 */
	public bool GetGetMetaListParam(ref WiiUNexPlugin.WUNP_DATASTOREGETMETADATALIST pGetMetaListParam)
	{
		// Gathers a get-meta param from every flagged child, up to the batch capacity.
		List<WUNC_DataStore_Download> childObjList = new List<WUNC_DataStore_Download>();
		GetChildObjectList(ref childObjList);
		if(childObjList.Count==0)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParam Child Object Count = 0");
			// With no flagged children it returns false and leaves pGetMetaListParam unchanged.
			return false;
		}
		// Extra children past BATCH_PROCESSING_CAPACITY are dropped from the end, so the first
		// children in transform order are kept.
		if(childObjList.Count>WiiUNexPlugin.BATCH_PROCESSING_CAPACITY){
			childObjList.RemoveRange((int)WiiUNexPlugin.BATCH_PROCESSING_CAPACITY,(int)(childObjList.Count-WiiUNexPlugin.BATCH_PROCESSING_CAPACITY));
		}
		UInt32 num = (UInt32)childObjList.Count;
	
		pGetMetaListParam.dataStoreGetMetaParams = new List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM>();
		for(UInt32 i=0;i<num;i++){
			WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param = new WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM();
			// Each child builds its own param from its own serialized m_ResultOption through
			// GetGetMetaParam.
			childObjList[(int)i].GetGetMetaParam(ref param);
			pGetMetaListParam.dataStoreGetMetaParams.Add(param);
		}
		return true;
	}
	
	/**
	 * Dataストア
	 * リストオブジェクト指定型get_meta取得リスト.
	 */
	public bool GetGetMetaListParamDo(ref WiiUNexPlugin.WUNP_DATASTOREGETMETADATALIST pGetMetaListParam,int index,UInt32 num=0)
	{
		List<WUNC_DataStore_Download> childObjList = new List<WUNC_DataStore_Download>();
		GetChildObjectList(ref childObjList);
		// index is checked before the empty-list test, so with no flagged children any
		// non-negative index already fails here.
		if(index >= childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamDo Child Object Count <= index");
			return false;
		}
		// num must not exceed the batch capacity; the default 0 passes and produces an empty list
		// with a true return.
		if(num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamDo num > WiiUNexPlugin.BATCH_PROCESSING_CAPACITY( {0} )",WiiUNexPlugin.BATCH_PROCESSING_CAPACITY);
			return false;
		}
		if(childObjList.Count==0){
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamDo Child Object Count = 0");
			return false;
		}
		pGetMetaListParam.dataStoreGetMetaParams = new List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM>();
		// Each of the num entries is built from the same child at index, so num 3 adds three
		// params from that one child.
		for(UInt32 i=0;i<num;i++){
			WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param = new WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM();
			childObjList[index].GetGetMetaParam(ref param);
			pGetMetaListParam.dataStoreGetMetaParams.Add(param);
		}
		return true;
	}
	
	/**
	 * Dataストア
	 * リストオブジェクト範囲指定型レスポンス情報取得型リストオブジェクト更新.
	 * 取得時のデータの並び順はimp.Hierarchy依存
	 */
	public bool GetGetMetaListParamRange(ref WiiUNexPlugin.WUNP_DATASTOREGETMETADATALIST pGetMetaListParam, UInt32 begin,UInt32 end)
	{
		List<WUNC_DataStore_Download> childObjList = new List<WUNC_DataStore_Download>();
		GetChildObjectList(ref childObjList);
		if(childObjList.Count==0)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamRange Child Object Count = 0");
			return false;
		}
		// The range is half-open, [begin, end). end may equal the child count, so the last
		// child can be included; with 5 children, begin 0 and end 5 request children 0 to 4.
		if(begin>=end)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamRange begin >= end");
			return false;
		}
		if(begin>=childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamRange Child Object Count <= begin");
			return false;
		}
		if(end>childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamRange Child Object Count < end");
			return false;
		}
		// The range is clipped to BATCH_PROCESSING_CAPACITY items from begin by moving end down;
		// the parts of the range past that limit are left out without a log entry.
		UInt32 num = end-begin;
		if(num>WiiUNexPlugin.BATCH_PROCESSING_CAPACITY){
			num = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
			end = begin+WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
		}
		
		pGetMetaListParam.dataStoreGetMetaParams = new List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM>();
		// Children from begin up to end, excluding end, are added in order; with 5 children, begin
		// 2 and end 5 adds children 2, 3 and 4.
		for( UInt32 i=begin; i<end; ++i ){
			WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param = new WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM();
			childObjList[(int)i].GetGetMetaParam(ref param);
			pGetMetaListParam.dataStoreGetMetaParams.Add(param);
		}
		return true;
	 }

	
	/**
	 * Dataストア
	 * リストオブジェクト指定型レスポンス情報取得型リストオブジェクト更新.
	 */
	public bool GetGetMetaListParamIndex(ref WiiUNexPlugin.WUNP_DATASTOREGETMETADATALIST pGetMetaListParam,UInt32 index,UInt32 num)
	{
		List<WUNC_DataStore_Download> childObjList = new List<WUNC_DataStore_Download>();
		GetChildObjectList(ref childObjList);
		if(childObjList.Count==0)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamIndex Child Object Count = 0");
			return false;
		}
		// index is counted in the filtered child list from GetChildObjectList, not in sibling
		// order.
		if(index>=childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamIndex Child Object Count <= index");
			return false;
		}
		// num may not exceed the child count and index+num may not exceed it either, so
		// with 5 children index 1 allows num up to 4.
		if(num>childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamIndex Child Object Count < num");
			return false;
		}
		if(index+num>childObjList.Count)
		{
			WUNC_Core.WUNC_LOG("WUNC_DataStore_Downloader::GetGetMetaListParamIndex Child Object Count < index + num");
			return false;
		}
		// After the range checks, a num above the batch capacity is quietly reduced to it and
		// still returns true.
		UInt32 n = num;
		if(n>WiiUNexPlugin.BATCH_PROCESSING_CAPACITY){
			n = WiiUNexPlugin.BATCH_PROCESSING_CAPACITY;
		}
		
		pGetMetaListParam.dataStoreGetMetaParams = new List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM>();
		// Walks from index for n children; index 1 with num 3 on 5 children adds children 1, 2 and
		// 3.
		for( UInt32 i=index; i<index+n; ++i ){
			WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param = new WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM();
			childObjList[(int)i].GetGetMetaParam(ref param);
			pGetMetaListParam.dataStoreGetMetaParams.Add(param);
		}
		return true;
	}
	
	/// <summary>
	///  Search option flags.
	/// </summary>
	public enum RESULT_FLAG : int
	{
		/// <summary>
		/// Each flag's bit equals the resultOption bit that GetSearchParam and GetGetMetaParam set
		/// for it.
		/// </summary>
		TAGS					= 0x01,
		RATINGS					= 0x02,
		METABINARY				= 0x04,
		PERMITTED_IDS			= 0x08
	}

	/// <summary>
	/// All four flags together, 0x0F.
	/// </summary>
	public const RESULT_FLAG RESULT_FLAG_ALL = RESULT_FLAG.TAGS | RESULT_FLAG.RATINGS | RESULT_FLAG.METABINARY | RESULT_FLAG.PERMITTED_IDS;

	/// <summary>
	///  Search type.
	/// </summary>
	public enum SEARCH_TYPE : int
	{
		PUBLIC = 1,			// Match only data which the search target has a permission of the read.
		SEND_FRIEND,		// Search public data what sended by friend (=other than blacklist)
		SPECIFIED,			// Match only data arranged specified owner ids (include own data).
		SPECIFIED_FRIEND,	// Match only data arranged specified owner ids (friend only).
		SEND,				// Match only data which the search target (as owner) shared to specified owner ids.
		FRIEND,				// friend only
		RECEIVED_SPECIFIED,	// Match only data which the search targets (as a owner id list) has a permission of the read.
		RECEIVED,			// Match only data what received from friend
		PRIVATE, 			// Match only data which the search target has a permission of the read and which someone did not shared.
		OWN,				// Search own data
		/// <summary>
		/// Values are cast straight to WiiUNexPlugin.SearchType; numbering jumps here to 12, so no
		/// member has the value 11.
		/// </summary>
		OWN_PENDING = 12,	// Search own pending status data
		OWN_REJECTED,		// Search own rejected status data
		OWN_ALL,			// Search own all data
	}


	/// <summary>
	///  Owner type of data to be searched.
	/// </summary>
	public enum OWNER_TYPE : int
	{
		/// <summary>
		/// Cast directly to WiiUNexPlugin.SearchTarget in GetSearchParam.
		/// </summary>
		ANYBODY = 0,		// Do not decide an owner.
		FRIEND				// A friend of search target.
	}


	/// <summary>
	///  Sort order.
	/// </summary>
	public enum SORT_ORDER : int
	{
		/// <summary>
		/// Cast directly to WiiUNexPlugin.SearchSortOrder.
		/// </summary>
		ASC = 0,			// Ascending order
		DESC				// Descending order
	}	
	
	/// <summary>
	///  Search sort column.
	/// </summary>
	public enum SORT_ORDER_COLUMN : int
	{
		/// <summary>
		/// Cast directly to WiiUNexPlugin.SearchSortColumn, so these explicit values must match the
		/// plugin's column numbers.
		/// </summary>
		DATA_ID = 0,
		CREATED_TIME = 5,
		UPDATED_TIME = 6,
		COLUMN_RATING0 = 64,
		COLUMN_RATING1,    // 65
		COLUMN_RATING2,    // 66
		COLUMN_RATING3,    // 67
		COLUMN_RATING4,    // 68
		COLUMN_RATING5,    // 69
		COLUMN_RATING6,    // 70
		COLUMN_RATING7,    // 71
		COLUMN_RATING8,    // 72
		COLUMN_RATING9,    // 73
		COLUMN_RATING10,   // 74
		COLUMN_RATING11,   // 75
		COLUMN_RATING12,   // 76
		COLUMN_RATING13,   // 77
		COLUMN_RATING14,   // 78
		COLUMN_RATING15,   // 79
		RATING_AVERAGE0 = 96,
		RATING_AVERAGE1,    // 97
		RATING_AVERAGE2,    // 98
		RATING_AVERAGE3,    // 99
		RATING_AVERAGE4,    // 100
		RATING_AVERAGE5,    // 101
		RATING_AVERAGE6,    // 102
		RATING_AVERAGE7,    // 103
		RATING_AVERAGE8,    // 104
		RATING_AVERAGE9,    // 105
		RATING_AVERAGE10,   // 106
		RATING_AVERAGE11,   // 107
		RATING_AVERAGE12,   // 108
		RATING_AVERAGE13,   // 109
		RATING_AVERAGE14,   // 110
		RATING_AVERAGE15    // 111
	}


	// For DataStore ------------

	// Option
	[SerializeField]
	public SEARCH_TYPE    m_SearchType = SEARCH_TYPE.PUBLIC;
	/// <summary>
	/// Owner ids are kept as strings and parsed by GetSearchParam; an entry that will not parse is
	/// sent as 0.
	/// </summary>
	[SerializeField]
	public List<string>   m_OwnerIdList = new List<string>();
	/// <summary>
	/// Parsed the same way as m_OwnerIdList.
	/// </summary>
	[SerializeField]
	public List<string>   m_DestIDList = new List<string>();
	[SerializeField]
	public OWNER_TYPE     m_OwnerType = OWNER_TYPE.ANYBODY;
	[SerializeField]
	public bool           m_DataTypeEnable = false;
	/// <summary>
	/// Used only when m_DataTypeEnable is true, after a cast to ushort.
	/// </summary>
	[SerializeField]
	public int            m_DataType;	

	[SerializeField]
	public bool   m_CreatedAfter = false; // Restriction of the time created later than the specified.
	/// <summary>
	/// These six parts, like those of the other date bounds, are only read when their flag above is
	/// true.
	/// </summary>
	[SerializeField]
	public int    m_CreatedAfterYear = 0;
	[SerializeField]
	public int    m_CreatedAfterMonth = 0;
	[SerializeField]
	public int    m_CreatedAfterDay = 0;
	[SerializeField]
	public int    m_CreatedAfterHour = 0;
	[SerializeField]
	public int    m_CreatedAfterMinute = 0;
	[SerializeField]
	public int    m_CreatedAfterSecond = 0;

	[SerializeField]
	public bool   m_CreatedBefore = false; // Restriction of the time created before the specified.
	[SerializeField]
	public int    m_CreatedBeforeYear = 0;
	[SerializeField]
	public int    m_CreatedBeforeMonth = 0;
	[SerializeField]
	public int    m_CreatedBeforeDay = 0;
	[SerializeField]
	public int    m_CreatedBeforeHour = 0;
	[SerializeField]
	public int    m_CreatedBeforeMinute = 0;
	[SerializeField]
	public int    m_CreatedBeforeSecond = 0;

	[SerializeField]
	public bool   m_UpdatedAfter = false; // Restriction of the time created later than the specified.
	[SerializeField]
	public int    m_UpdatedAfterYear = 0;
	[SerializeField]
	public int    m_UpdatedAfterMonth = 0;
	[SerializeField]
	public int    m_UpdatedAfterDay = 0;
	[SerializeField]
	public int    m_UpdatedAfterHour = 0;
	[SerializeField]
	public int    m_UpdatedAfterMinute = 0;
	[SerializeField]
	public int    m_UpdatedAfterSecond = 0;

	[SerializeField]
	public bool   m_UpdatedBefore = false; // Restriction of the time created before the specified.
	[SerializeField]
	public int    m_UpdatedBeforeYear = 0;
	[SerializeField]
	public int    m_UpdatedBeforeMonth = 0;
	[SerializeField]
	public int    m_UpdatedBeforeDay = 0;
	[SerializeField]
	public int    m_UpdatedBeforeHour = 0;
	[SerializeField]
	public int    m_UpdatedBeforeMinute = 0;
	[SerializeField]
	public int    m_UpdatedBeforeSecond = 0;

	/// <summary>
	/// Only read by GetSearchParam.
	/// </summary>
	[SerializeField]
	public SORT_ORDER_COLUMN  m_SortOrderColumn = SORT_ORDER_COLUMN.DATA_ID;
	[SerializeField]
	public SORT_ORDER         m_SortOrder = SORT_ORDER.ASC;
	/// <summary>
	/// When true, m_ResultOffset is ignored and the offset sent is 0xFFFFFFFF.
	/// </summary>
	[SerializeField]
	public bool               m_ResultAnyOffset = false;
	/// <summary>
	/// Kept as a string and parsed as uint; a bad value gives offset 0.
	/// </summary>
	[SerializeField]
	public string             m_ResultOffset = "0";
	/// <summary>
	/// Cast to uint as the result range size.
	/// </summary>
	[SerializeField]
	public int                m_ResultSize = 20;
	/// <summary>
	/// Read by both GetSearchParam and GetGetMetaParam, so it also sets the options of every
	/// child's get-meta param.
	/// </summary>
	[SerializeField]
	public RESULT_FLAG        m_ResultOption;

	[SerializeField]
	public List<string>       m_TagTextList = new List<string>();
	/// <summary>
	/// Parsed as uint; empty or non-numeric text gives 0.
	/// </summary>
	[SerializeField]
	public string             m_MinimalratingFrequency = "0";
	[SerializeField]
	public bool               m_TotalCountEnabled = false;
	[SerializeField]
	public bool               m_UseCache = false;

	// For Get -------------
	[SerializeField]
	public string        m_GetBufferSize = "204800";

	public int m_DataListObjectCount = 0;
	
	
	// -------------------------------------


	// 継承先で使用するメソッド.
	protected override void innerCoreCallback( 
		bool ret, 
		WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult,
		WUNC_Core.ASYNCRESULT assetResult,
		WUNC_Core.CORE_ARG coreArg,
		WUNC_Core.CALLBACK_CASE callbackCase
		)
	{
		// 継承もとでは何もしない.
		base.innerCoreCallback( ret, pluginResult, assetResult, coreArg, callbackCase );

		// Every request this class starts reports back here. The asyncNum set through CoreBefore
		// selects the branch and the arg type to cast to; an asyncNum with no case only gets the
		// base call above.
		switch( coreArg.asyncNum )
		{
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECT:
			// The before-in-thread case with ret true re-enters SearchDataAsync with the same arg.
			// Every other case ends with the caller's callback.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				SEARCHDATA_ARG tmparg = (SEARCHDATA_ARG)coreArg;
				SearchDataAsync(tmparg);
			}
			else{
				// The result is filled only when ret is true, so on failure the callback gets a
				// freshly constructed struct.
				WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT result = new WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT();				
				if( ret == true ) {
					WiiUNexPlugin.DataStore_SearchObjectResult( ref pluginResult, ref result );		
				}				
				
				((SEARCHDATA_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECTLIGHT:
			// Re-entry and callback follow the same pattern as the full search branch.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				SEARCHDATA_LIGHT_ARG tmparg = (SEARCHDATA_LIGHT_ARG)coreArg;
				SearchDataLightAsync(tmparg);
			}
			else{
				WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT result = new WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT();
				if( ret == true ) {
					// The light result is read into the same struct type as the full search.
					WiiUNexPlugin.DataStore_SearchObjectLightResult( ref pluginResult, ref result );
				}	
				
				((SEARCHDATA_LIGHT_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETOBJECT:
			// Re-entering GetDataAsync parses m_GetBufferSize again, so a size changed in the
			// meantime replaces the one stored on the arg.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETDATA_ARG tmparg = (GETDATA_ARG)coreArg;
				GetDataAsync(tmparg);
			}
			else{
				// Stays null on failure, which is what the callback receives.
				byte[] result = null;
				// バイナリのサイズ格納用.
				if( ret == true ) {
					// Allocated at the bufSize stored on the arg by GetDataAsync, 204800 bytes
					// with the default setting, before the plugin copies the object in through
					// ref.
					result = new byte[((GETDATA_ARG)coreArg).bufSize];					
					WiiUNexPlugin.DataStore_GetObjectResult( ref pluginResult, ref result );
				}
				
				((GETDATA_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT:
			// A delete has no result to read; on any case except re-entry only ret and the async
			// result are reported.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				DELETEDATA_ARG tmparg = (DELETEDATA_ARG)coreArg;
				DeleteDataAsync(tmparg);
			}
			else{
				((DELETEDATA_ARG)coreArg).callback( ret, assetResult );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT_DATALIST:
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				DELETEDATA_BYLIST_ARG tmparg = (DELETEDATA_BYLIST_ARG)coreArg;
				DeleteDataByDataListAsync(tmparg);
			}
			else{
				// Both lists are created empty first, so a failed request still gives the callback
				// a non-null list.
				List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_DeleteObjectByDataListResult( ref pluginResult, ref results );
				}
				
				((DELETEDATA_BYLIST_ARG)coreArg).callback( ret, assetResult, results );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA:
			// Re-enters GetMetaAsync, or reads the single meta info and calls back.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETMETA_ARG tmparg = (GETMETA_ARG)coreArg;
				GetMetaAsync(tmparg);
			}
			else{
				WiiUNexPlugin.WUNP_DATASTOREMETAINFO result = new WiiUNexPlugin.WUNP_DATASTOREMETAINFO();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetMetaResult( ref pluginResult, ref result );
				}
				
				((GETMETA_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST:
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETMETA_BYLIST_ARG tmparg = (GETMETA_BYLIST_ARG)coreArg;
				GetMetaByDataListAsync(tmparg);
			}
			else{
				// The plugin fills the info list and the results list together; the callback
				// receives them in the opposite order, results first.
				List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
				List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO> infoList = new List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO>();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetMetaByDataListResult( ref pluginResult, ref infoList, ref results );
				}
				
				((GETMETA_BYLIST_ARG)coreArg).callback( ret, assetResult, results, infoList );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO:
			// Re-enters GetPersistenceAsync, or reads one persistence info and calls back.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETPERSISTENCE_ARG tmparg = (GETPERSISTENCE_ARG)coreArg;
				GetPersistenceAsync(tmparg);
			}
			else{
				WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO result = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetPersistenceInfoResult( ref pluginResult, ref result );
				}
				
				((GETPERSISTENCE_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO_DATALIST:
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETPERSISTENCE_BYLIST_ARG tmparg = (GETPERSISTENCE_BYLIST_ARG)coreArg;
				GetPersistenceByDataListAsync(tmparg);
			}
			else{
				// Empty lists are passed to the callback when ret is false.
				List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
				List<WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO> infoList = new List<WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO>();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetPersistenceInfoByDataListResult( ref pluginResult, ref infoList, ref results );
				}
				
				((GETPERSISTENCE_BYLIST_ARG)coreArg).callback( ret, assetResult, results, infoList );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING:
			// Re-enters GetRatingAsync, or reads one rating info and calls back.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETRATING_ARG tmparg = (GETRATING_ARG)coreArg;
				GetRatingAsync(tmparg);
			}
			else{
				WiiUNexPlugin.WUNP_DATASTORERATINGINFO result = new WiiUNexPlugin.WUNP_DATASTORERATINGINFO();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetRatingResult( ref pluginResult, ref result );
				}
				
				((GETRATING_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING_DATALIST:
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETRATING_BYDATALIST_ARG tmparg = (GETRATING_BYDATALIST_ARG)coreArg;
				GetRatingByDataListAsync(tmparg);
			}
			else{
				// The by-list rating result is read with DataStore_RateObjectByDataListResult into
				// the info and results lists.
				List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
				List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO> infoList = new List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_RateObjectByDataListResult( ref pluginResult, ref infoList, ref results );
				}
				
				((GETRATING_BYDATALIST_ARG)coreArg).callback( ret, assetResult, results, infoList );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO:
			// Re-enters GetPassAsync, or reads one password info and calls back.
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETPASS_ARG tmparg = (GETPASS_ARG)coreArg;
				GetPassAsync(tmparg);
			}
			else{
				WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO result = new WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetPasswordInfoResult( ref pluginResult, ref result );
				}
				
				((GETPASS_ARG)coreArg).callback( ret, assetResult, result );
			}
			break;
		case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO_DATALIST:
			if( callbackCase == WUNC_Core.CALLBACK_CASE.CASE_BEFORE_IN_THREAD && ret == true )
			{
				GETPASS_BYLIST_ARG tmparg = (GETPASS_BYLIST_ARG)coreArg;
				GetPassByDataListAsync(tmparg);
			}
			else{
				// As in the other by-list branches, both lists exist even on failure and are
				// filled only when ret is true.
				List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
				List<WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO> infoList = new List<WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO>();
				if( ret == true ) {
					WiiUNexPlugin.DataStore_GetPasswordInfoByDataListResult( ref pluginResult, ref infoList, ref results );
				}
				
				((GETPASS_BYLIST_ARG)coreArg).callback( ret, assetResult, results, infoList );
			}
			break;
		}
	}
}
