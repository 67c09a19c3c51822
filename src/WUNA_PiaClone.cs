/*
 * Wraps the plugin's clone calls for a Unity component. Each Async method refuses an arg without a
 * callback, works on arg.Clone, tags that copy with an asyncNum, starts the plugin call and passes
 * the plugin's bool and the copy to CoreAfter. innerCoreCallback switches on that asyncNum to cast
 * the arg back to its own type and invoke its typed callback; for the three lock operations it
 * first reads cloneId and state out of the plugin result. Separately, Update drains the static
 * s_CloneElementValueList kept in WUNC_Core, handing each non-empty batch to one static receiver
 * and then clearing it. Element values are set and the clone state is read synchronously.
 */
using UnityEngine;
using System.Collections.Generic;

public class WUNA_PiaClone : WUNC_Core {
	/// <summary>
	/// Receives the buffered element values drained in Update; the list passed in is the shared
	/// one, not a copy.
	/// </summary>
	public delegate void CloneReceiveCB(List<WiiUNexPlugin.WUPP_CLONE_ELEMENTVALUE> cloneElementValueList);
	/// <summary>
	/// Static, so one receiver serves every instance of this component; it stays null until
	/// SetCloneReceiveCallback assigns it.
	/// </summary>
	private static CloneReceiveCB s_ReceiveCloneCallback = null;

	/// <summary>
	/// Awake, Start, OnApplicationQuit and LateUpdate only forward to WUNC_Core, keeping the base
	/// behavior in place.
	/// </summary>
	public override void Awake() {
		base.Awake();
	}

	public override void Start() {
		base.Start();
	}

	public override void OnApplicationQuit() {
		base.OnApplicationQuit();
	}

	public override void Update() {
		base.Update();

		// Delivers buffered clone element values at most once per frame; an empty list skips both
		// the callback and the log.
		if(WUNC_Core.s_CloneElementValueList.Count > 0) {
			if(s_ReceiveCloneCallback != null) {
				// The receiver gets the shared list itself, and that list is cleared right after
				// this call returns, so a receiver that needs the values later must copy them
				// before returning.
				s_ReceiveCloneCallback(WUNC_Core.s_CloneElementValueList);
			}
			else {
				// With no receiver set, the batch is only logged and is still cleared below, so
				// those values are lost.
				WUNC_Core.WUNC_LOG("Un Setting ReceiveCloneCallback!");
			}

			// Clearing after delivery keeps a batch from being handed over twice; it runs whether
			// or not a receiver was set.
			WUNC_Core.s_CloneElementValueList.Clear();
		}
	}

	public override void LateUpdate() {
		base.LateUpdate();
	}

	/// <summary>
	/// Replaces any previous receiver; passing null stops delivery and makes Update log every
	/// non-empty batch.
	/// </summary>
	public static void SetCloneReceiveCallback(CloneReceiveCB callback) {
		s_ReceiveCloneCallback = callback;
	}

//------------AsyncCall------------
	public delegate void StartCloneCB(bool ret, ASYNCRESULT asyncResult);
	/// <summary>
	/// Each ARG class extends CORE_ARG with the typed callback that innerCoreCallback invokes, plus
	/// any inputs the plugin call needs.
	/// </summary>
	public class START_CLONE_ARG : CORE_ARG {
		public StartCloneCB callback;
	}

	public void PiaCloneStartAsync(START_CLONE_ARG arg) {
		// The same guard opens every Async method: without a callback the request is dropped after
		// a log, the plugin is never called and the caller receives no result.
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneStartAsync: Error! no callback");
			return;
		}

		// Work continues on the clone, not on arg; the asyncNum and asyncId written below go onto
		// localArg, which is what CoreAfter receives.
		START_CLONE_ARG localArg = arg.Clone<START_CLONE_ARG>();
		// This tag is the key innerCoreCallback switches on; it must match the case that casts to
		// START_CLONE_ARG, or the cast there throws InvalidCastException.
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_START;

		// The plugin writes the request id into localArg.asyncId through ref, and its bool return
		// goes to CoreAfter together with localArg.
		bool ret = WiiUNexPlugin.Clone_Start(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void StopCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class STOP_CLONE_ARG : CORE_ARG {
		public StopCloneCB callback;
	}

	public void PiaCloneStopAsync(STOP_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneStopAsync: Error! no callback");
			return;
		}

		STOP_CLONE_ARG localArg = arg.Clone<STOP_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_STOP;

		bool ret = WiiUNexPlugin.Clone_Stop(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void RegulateClockCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class REGULATECLOCK_CLONE_ARG : CORE_ARG {
		public RegulateClockCloneCB callback;
	}

	public void PiaCloneRegulateClockAsync(REGULATECLOCK_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneRegulateClockAsync: Error! no callback");
			return;
		}

		REGULATECLOCK_CLONE_ARG localArg = arg.Clone<REGULATECLOCK_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGULATECLOCK;

		bool ret = WiiUNexPlugin.Clone_RegulateClock(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void CreateCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class CREATE_CLONE_ARG : CORE_ARG {
		/// <summary>
		/// Passed to the plugin as the set of clones to create.
		/// </summary>
		public List<WiiUNexPlugin.WUPP_CLONE_PARAM> createCloneList;
		public CreateCloneCB callback;
	}

	public void PiaCloneCreateAsync(CREATE_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneCreateAsync: Error! no callback");
			return;
		}

		CREATE_CLONE_ARG localArg = arg.Clone<CREATE_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_CREATE;

		// The list goes in without ref, so unlike the element and delete calls the plugin cannot
		// replace localArg.createCloneList.
		bool ret = WiiUNexPlugin.Clone_CreateClone(
			ref localArg.asyncId,
			localArg.createCloneList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void RegisterCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class REGISTER_CLONE_ARG : CORE_ARG {
		public List<WiiUNexPlugin.WUPP_CLONE_PARAM> registerCloneList;
		public RegisterCloneCB callback;
	}

	public void PiaCloneRegisterAsync(REGISTER_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneRegisterAsync: Error! no callback");
			return;
		}

		REGISTER_CLONE_ARG localArg = arg.Clone<REGISTER_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGISTER;

		bool ret = WiiUNexPlugin.Clone_RegisterClone(
			ref localArg.asyncId,
			localArg.registerCloneList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void UnregisterCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class UNREGISTER_CLONE_ARG : CORE_ARG {
		public List<WiiUNexPlugin.WUPP_CLONE_PARAM> unRegisterCloneList;
		public UnregisterCloneCB callback;
	}

	public void PiaCloneUnregisterAsync(UNREGISTER_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneUnregisterAsync: Error! no callback");
			return;
		}

		UNREGISTER_CLONE_ARG localArg = arg.Clone<UNREGISTER_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER;

		bool ret = WiiUNexPlugin.Clone_UnregisterClone(
			ref localArg.asyncId,
			localArg.unRegisterCloneList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void UnregisterCloneAllCB(bool ret, ASYNCRESULT asyncResult);
	/// <summary>
	/// The All variants carry no list; the plugin call takes only the id ref.
	/// </summary>
	public class UNREGISTERALL_CLONE_ARG : CORE_ARG {
		public UnregisterCloneAllCB callback;
	}

	public void PiaCloneUnregisterAllAsync(UNREGISTERALL_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneUnregisterAllAsync: Error! no callback");
			return;
		}

		UNREGISTERALL_CLONE_ARG localArg = arg.Clone<UNREGISTERALL_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER_ALL;

		bool ret = WiiUNexPlugin.Clone_UnregisterAllClone(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void RegisterElementCB(bool ret, ASYNCRESULT asyncResult);
	public class REGISTER_ELEMENT_ARG : CORE_ARG {
		public List<WiiUNexPlugin.WUPP_CLONE_ELEMENT_PARAM> registerElementList;
		public RegisterElementCB callback;
	}

	public void PiaCloneRegisterElementAsync(REGISTER_ELEMENT_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneRegisterElementAsync: Error! no callback");
			return;
		}

		REGISTER_ELEMENT_ARG localArg = arg.Clone<REGISTER_ELEMENT_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_REGISTER;

		// Through ref the plugin can assign a different list to localArg.registerElementList.
		bool ret = WiiUNexPlugin.Clone_RegisterElement(
			ref localArg.asyncId,
			ref localArg.registerElementList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void UnregisterElementCB(bool ret, ASYNCRESULT asyncResult);
	public class UNREGISTER_ELEMENT_ARG : CORE_ARG {
		public List<WiiUNexPlugin.WUPP_CLONE_UNREGISTERELEMENT_PARAM> unRegisterElementList;
		public UnregisterElementCB callback;
	}

	public void PiaCloneUnregisterElementAsync(UNREGISTER_ELEMENT_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneUnregisterElementAsync: Error! no callback");
			return;
		}

		UNREGISTER_ELEMENT_ARG localArg = arg.Clone<UNREGISTER_ELEMENT_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER;

		// As with registration, ref lets the plugin write a new list into
		// localArg.unRegisterElementList.
		bool ret = WiiUNexPlugin.Clone_UnregisterElement(
			ref localArg.asyncId,
			ref localArg.unRegisterElementList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void UnregisterElementAllCB(bool ret, ASYNCRESULT asyncResult);
	public class UNREGISTER_ELEMENTALL_ARG : CORE_ARG {
		public UnregisterElementAllCB callback;
	}

	public void PiaCloneUnregisterElementAllAsync(UNREGISTER_ELEMENTALL_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneUnregisterElementAllAsync: Error! no callback");
			return;
		}

		UNREGISTER_ELEMENTALL_ARG localArg = arg.Clone<UNREGISTER_ELEMENTALL_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER_ALL;

		bool ret = WiiUNexPlugin.Clone_UnregisterAllElement(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void DeleteCloneCB(bool ret, ASYNCRESULT asyncResult);
	public class DELETE_CLONE_ARG : CORE_ARG {
		public List<WiiUNexPlugin.WUPP_CLONE_PARAM> deleteCloneList;
		public DeleteCloneCB callback;
	}

	public void PiaCloneDeleteAsync(DELETE_CLONE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneDeleteAsync: Error! no callback");
			return;
		}

		DELETE_CLONE_ARG localArg = arg.Clone<DELETE_CLONE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETE;

		// Passed by ref, so the plugin may replace localArg.deleteCloneList.
		bool ret = WiiUNexPlugin.Clone_DeleteClone(
			ref localArg.asyncId,
			ref localArg.deleteCloneList
		);
		CoreAfter(ret, localArg);
	}

	public delegate void DeleteCloneAllCB(bool ret, ASYNCRESULT asyncResult);
	public class DELETE_CLONEALL_ARG : CORE_ARG {
		public DeleteCloneAllCB callback;
	}

	public void PiaCloneDeleteAllAsync(DELETE_CLONEALL_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneDeleteAllAsync: Error! no callback");
			return;
		}

		DELETE_CLONEALL_ARG localArg = arg.Clone<DELETE_CLONEALL_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETEALL;

		bool ret = WiiUNexPlugin.Clone_DeleteAllClone(
			ref localArg.asyncId
		);
		CoreAfter(ret, localArg);
	}

	/// <summary>
	/// Lock callbacks add cloneId and state, which innerCoreCallback fills from the plugin result
	/// only when ret is true.
	/// </summary>
	public delegate void TryLockCB(bool ret, ASYNCRESULT asyncResult, uint cloneId, WiiUNexPlugin.LockStatus state);
	public class TRYLOCK_ARG : CORE_ARG {
		public uint cloneId;
		public TryLockCB callback;
	}

	public void PiaCloneTryLockAsync(TRYLOCK_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneTryLockAsync: Error! no callback");
			return;
		}

		TRYLOCK_ARG localArg = arg.Clone<TRYLOCK_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_TRYLOCK;

		// Only the request is sent here; the cloneId the callback receives comes back from the
		// plugin result, not from localArg.cloneId, and is 0 when ret is false.
		bool ret = WiiUNexPlugin.Clone_TryLock(
			ref localArg.asyncId,
			localArg.cloneId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void UnlockCB(bool ret, ASYNCRESULT asyncResult, uint cloneId, WiiUNexPlugin.LockStatus state);
	public class UNLOCK_ARG : CORE_ARG {
		public uint cloneId;
		public UnlockCB callback;
	}

	public void PiaCloneUnlockAsync(UNLOCK_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneUnlockAsync: Error! no callback");
			return;
		}

		UNLOCK_ARG localArg = arg.Clone<UNLOCK_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNLOCK;

		// Same flow as the try-lock call, tagged so innerCoreCallback reads the unlock result
		// instead.
		bool ret = WiiUNexPlugin.Clone_UnLock(
			ref localArg.asyncId,
			localArg.cloneId
		);
		CoreAfter(ret, localArg);
	}

	public delegate void GetLockStateCB(bool ret, ASYNCRESULT asyncResult, uint cloneId, WiiUNexPlugin.LockStatus state);
	public class GETLOCKSTATE_ARG : CORE_ARG {
		public uint cloneId;
		public GetLockStateCB callback;
	}

	public void PiaCloneGetLockStateAsync(GETLOCKSTATE_ARG arg) {
		if(arg.callback == null) {
			WUNC_Core.WUNC_LOG("WUNA::PiaCloneGetLockStateAsync: Error! no callback");
			return;
		}

		GETLOCKSTATE_ARG localArg = arg.Clone<GETLOCKSTATE_ARG>();
		localArg.asyncNum = WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_GET_LOCKSTATUS;

		// Queries state only; the callback receives the cloneId and status decoded from the
		// result.
		bool ret = WiiUNexPlugin.Clone_GetLockStatus(
			ref localArg.asyncId,
			localArg.cloneId
		);
		CoreAfter(ret, localArg);
	}


//------------noAsyncCall------------
	public bool PiaCloneSetElementValue<T>(WiiUNexPlugin.WUPP_CLONE_SETELEMENT_PARAM param, T data)
	where T : struct {
		// Synchronous: no asyncNum, no callback and no CoreAfter; the plugin's bool comes straight
		// back, and the struct constraint limits T to value types.
		return WiiUNexPlugin.Clone_SetElementValue<T>(
			param,
			data
		);
	}

	/// <summary>
	/// Static, so the clone state can be read without an instance of this component.
	/// </summary>
	public static WiiUNexPlugin.CloneState GetPiaCloneState() {
		return WiiUNexPlugin.Clone_GetCloneState();
	}

//------------AsyncCallBacks------------
	protected override void innerCoreCallback(
		bool ret,
		WiiUNexPlugin.WUNP_ASYNCRESULT pluginResult,
		ASYNCRESULT assetResult,
		CORE_ARG coreArg,
		CALLBACK_CASE callbackCase
	) {
		// Each case casts coreArg back to the type its Async method tagged; there is no default,
		// so an asyncNum outside these cases invokes no callback.
		switch(coreArg.asyncNum) {
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_START: {
				START_CLONE_ARG localArg = (START_CLONE_ARG)coreArg;
				// Called without a null check, relying on the Async methods having refused args
				// whose callback was null.
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_STOP: {
				STOP_CLONE_ARG localArg = (STOP_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGULATECLOCK: {
				REGULATECLOCK_CLONE_ARG localArg = (REGULATECLOCK_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_CREATE: {
				CREATE_CLONE_ARG localArg = (CREATE_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_REGISTER: {
				REGISTER_CLONE_ARG localArg = (REGISTER_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER: {
				UNREGISTER_CLONE_ARG localArg = (UNREGISTER_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER_ALL: {
				UNREGISTERALL_CLONE_ARG localArg = (UNREGISTERALL_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_REGISTER: {
				REGISTER_ELEMENT_ARG localArg = (REGISTER_ELEMENT_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER: {
				UNREGISTER_ELEMENT_ARG localArg = (UNREGISTER_ELEMENT_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER_ALL: {
				UNREGISTER_ELEMENTALL_ARG localArg = (UNREGISTER_ELEMENTALL_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETE: {
				DELETE_CLONE_ARG localArg = (DELETE_CLONE_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_DELETEALL: {
				DELETE_CLONEALL_ARG localArg = (DELETE_CLONEALL_ARG)coreArg;
				localArg.callback(ret, assetResult);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_TRYLOCK: {
				TRYLOCK_ARG localArg = (TRYLOCK_ARG)coreArg;
				// Defaults used when ret is false: the callback then gets cloneId 0 and
				// LOCK_STATUS_UNLOCKED, which describe no real lock, so receivers should check ret
				// first.
				uint cloneId = (uint)0;
				WiiUNexPlugin.LockStatus state = WiiUNexPlugin.LockStatus.LOCK_STATUS_UNLOCKED;
				if(ret) {
					// Reads cloneId and state out of pluginResult through ref; the getter is only
					// asked when the request succeeded.
					WiiUNexPlugin.Clone_TryLockResult(ref pluginResult, ref cloneId, ref state);
				}
				localArg.callback(ret, assetResult, cloneId, state);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_UNLOCK: {
				UNLOCK_ARG localArg = (UNLOCK_ARG)coreArg;
				uint cloneId = (uint)0;
				WiiUNexPlugin.LockStatus state = WiiUNexPlugin.LockStatus.LOCK_STATUS_UNLOCKED;
				if(ret) {
					// Same defaults as the try-lock case, so a failed unlock also reports
					// LOCK_STATUS_UNLOCKED and the state alone cannot tell success from failure.
					WiiUNexPlugin.Clone_UnLockResult(ref pluginResult, ref cloneId, ref state);
				}
				localArg.callback(ret, assetResult, cloneId, state);
				break;
			}
			case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUPP_ASYNCRESULT_NUM_CLONE_GET_LOCKSTATUS: {
				GETLOCKSTATE_ARG localArg = (GETLOCKSTATE_ARG)coreArg;
				uint cloneId = (uint)0;
				WiiUNexPlugin.LockStatus state = WiiUNexPlugin.LockStatus.LOCK_STATUS_UNLOCKED;
				if(ret) {
					// With ret false the query reports cloneId 0 and unlocked, regardless of the
					// clone's actual lock.
					WiiUNexPlugin.Clone_GetLockStatusResult(ref pluginResult, ref cloneId, ref state);
				}
				localArg.callback(ret, assetResult, cloneId, state);
				break;
			}
		}
	}
}
