/*
 * Wraps native data-store and ranking calls behind managed static methods. Each request method
 * turns its managed arguments into unmanaged memory (with ExchangeIntPtr, CopyStruct or
 * CppArray.ListToIntPtr), gets a new id from PublishAsyncId, writes it into the caller's asyncId,
 * passes the pointers, the id and the timeout to the matching native "Int" function, then frees
 * every block it allocated and returns that function's bool. Because the blocks are freed as soon
 * as the native call returns, the native side must have read them by then. The matching Result
 * methods take a WUNP_ASYNCRESULT and copy its first output, and for the list variants its second
 * output, into the caller's ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class WiiUNexPlugin {
        #region DataStore

        /// <summary>
        /// ExchangeIntPtr copies the search parameters into unmanaged memory, adds every block it
        /// allocates to l, and returns the top-level pointer that the native search receives.
        /// </summary>
        public static bool DataStore_SearchObjectAsync(ref uint asyncId, ref WUNP_DATASTORESEARCHPARAM pParam,
            int timeOut = 0) {
            var result = false;

            // Collects every unmanaged block made for this call, so that a single loop can free
            // them all once the native call has returned.
            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            // The new id goes into the caller's variable before the native call runs, so the
            // caller gets an id whether the native call returns true or false.
            asyncId = PublishAsyncId();
            result = DataStore_SearchObjectAsyncInt(p, asyncId, timeOut);
            // Frees each block whatever the native call returned; nothing allocated for this
            // request outlives the method.
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }


        /// <summary>
        /// Copies the first output of a finished search into a WUNP_DATASTORESEARCHRESULT.
        /// </summary>
        public static void DataStore_SearchObjectResult(ref WUNP_ASYNCRESULT asyncResult,
            ref WUNP_DATASTORESEARCHRESULT result) {
            asyncResult.GetAsyncResultParam1(ref result);
        }


        /// <summary>
        /// Marshals and frees exactly like DataStore_SearchObjectAsync and takes the same parameter
        /// type, but calls the native light search.
        /// </summary>
        public static bool DataStore_SearchObjectLightAsync(ref uint asyncId, ref WUNP_DATASTORESEARCHPARAM pParam,
            int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_SearchObjectLightAsyncInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }


        /// <summary>
        /// Reads the light search output into the same result type as the full search.
        /// </summary>
        public static void DataStore_SearchObjectLightResult(ref WUNP_ASYNCRESULT asyncResult,
            ref WUNP_DATASTORESEARCHRESULT result) {
            asyncResult.GetAsyncResultParam1(ref result);
        }


        /// <summary>
        /// CopyStruct puts the whole parameter struct into a single unmanaged block, so only that
        /// one pointer has to be freed after the native call.
        /// </summary>
        public static bool DataStore_DeleteObjectAsync(ref uint asyncId, ref WUNP_DATASTOREDELETEPARAM pParam,
            int timeOut = 0) {
            var result = false;

            var ptr = CopyStruct(pParam);
            asyncId = PublishAsyncId();
            result = DataStore_DeleteObjectAsyncInt(ptr, asyncId, timeOut);
            Util_UnmanagedManager.FreeHGlobal(ptr, true);

            return result;
        }

        /// <summary>
        /// Batch delete: the data-list struct is marshaled with ExchangeIntPtr, and every block it
        /// reports in l is freed afterwards.
        /// </summary>
        public static bool DataStore_DeleteObjectAsyncByDataList(ref uint asyncId, ref WUNP_DATASTOREDELETEDATALIST pParam,
            int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_DeleteObjectAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// Fills resultList with one WUNP_DATASTORERESULT entry for each item of the batch delete.
        /// </summary>
        public static void DataStore_DeleteObjectByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref resultList);
        }


        /// <summary>
        /// The generic array is copied to unmanaged memory as the upload payload, and its byte
        /// length is written into pParam.size before pParam is copied. pParam is passed by ref, so
        /// the caller's struct also keeps the new size.
        /// </summary>
        public static bool DataStore_UpdateObjectAsync<T>(ref uint asyncId, ref WUNP_DATASTOREUPDATEPARAM pParam,
            ref T[] array, int timeOut = 0) where T : struct {
            var result = false;

            var l = new List<System.IntPtr>();
            // The payload block is added to l first, so that it is freed together with the
            // parameter block.
            var ptrArray = CopyStruct(array);
            l.Add(ptrArray);

            // Payload size in bytes is the marshaled size of one element times the element count;
            // for example a 12-byte struct and 5 elements give 60. An empty array gives 0.
            var array_size = (uint) (Marshal.SizeOf(typeof(T)) * array.Length);
            pParam.size = array_size;

            // The copy must come after size is set, because the native side reads the copy and not
            // the managed struct.
            var ptrParam = CopyStruct(pParam);
            l.Add(ptrParam);

            asyncId = PublishAsyncId();
            // The native call takes the parameter block and the payload block as separate
            // pointers.
            result = DataStore_UpdateObjectAsyncInt(ptrParam, ptrArray, asyncId, timeOut);

            foreach (var p in l) {
                Util_UnmanagedManager.FreeHGlobal(p, true);
            }

            return result;
        }



        /// <summary>
        /// getBufSize is passed to the native call as a plain value; only pParam needs unmanaged
        /// memory.
        /// </summary>
        public static bool DataStore_GetObjectAsync(ref uint asyncId, ref WUNP_DATASTOREGETPARAM pParam,
            uint getBufSize, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_GetObjectAsyncInt(p, getBufSize, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// Copies the downloaded object bytes out of the finished request into the caller's array.
        /// </summary>
        public static void DataStore_GetObjectResult(ref WUNP_ASYNCRESULT asyncResult, ref byte[] data) {
            asyncResult.GetAsyncResultParam1(ref data);
        }


        /// <summary>
        /// Touch uses a single CopyStruct block, which is freed right after the native call.
        /// </summary>
        public static bool DataStore_TouchObjectAsync(ref uint asyncId, ref WUNP_DATASTORETOUCHPARAM pParam,
            int timeOut = 0) {
            var result = false;

            var ptr = CopyStruct(pParam);
            asyncId = PublishAsyncId();
            result = DataStore_TouchObjectAsyncInt(ptr, asyncId, timeOut);
            Util_UnmanagedManager.FreeHGlobal(ptr, true);

            return result;
        }


        /// <summary>
        /// Reads meta information for one object; the parameter struct and any buffers it
        /// references are freed after the call.
        /// </summary>
        public static bool DataStore_GetMetaAsync(ref uint asyncId, ref WUNP_DATASTOREGETMETAPARAM pParam,
                                                        int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_GetMetaAsyncInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        
        /// <summary>
        /// Reads the single WUNP_DATASTOREMETAINFO returned by the meta request.
        /// </summary>
        public static void DataStore_GetMetaResult(ref WUNP_ASYNCRESULT asyncResult,
            ref WUNP_DATASTOREMETAINFO info) {
            asyncResult.GetAsyncResultParam1(ref info);
        }

        /// <summary>
        /// Batch form of the meta request; all marshaling for the data list goes through
        /// ExchangeIntPtr.
        /// </summary>
        public static bool DataStore_GetMetaAsyncByDataList(ref uint asyncId, ref WUNP_DATASTOREGETMETADATALIST pParam,
                                                            int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_GetMetaAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }


        /// <summary>
        /// The first output holds the meta entries and the second holds the per-item result codes,
        /// so the two lists are filled separately.
        /// </summary>
        public static void DataStore_GetMetaByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTOREMETAINFO> info, ref List<WUNP_DATASTORERESULT> resultList)
        {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }

        /// <summary>
        /// Changes meta data for one object; memory handling is the same as the other
        /// ExchangeIntPtr requests.
        /// </summary>
        public static bool DataStore_ChangeMetaAsync(ref uint asyncId, ref WUNP_DATASTORECHANGEMETAPARAM pParam,
            int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_ChangeMetaAsyncInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }


        /// <summary>
        /// Batch form of the meta change; its outcome is read with
        /// DataStore_ChangeMetaByDataListResult.
        /// </summary>
        public static bool DataStore_ChangeMetaAsyncByDataList(ref uint asyncId, ref WUNP_DATASTORECHANGEMETADATALIST pParam,
                                                            int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_ChangeMetaAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }
        /// <summary>
        /// The batch meta change returns only per-item results, which come from the first output.
        /// </summary>
        public static void DataStore_ChangeMetaByDataListResult(ref WUNP_ASYNCRESULT asyncResult, ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref resultList);
        }

        /// <summary>
        /// The target and the rate parameters each get their own CopyStruct block. The native
        /// function takes the target pointer first, then the rate pointer, and both are freed after
        /// it returns.
        /// </summary>
        public static bool DataStore_RateObjectAsync(ref uint asyncId, ref WUNP_DATASTORERATINGTARGET pTarget,
            ref WUNP_DATASTORERATEOBJECTPARAM pRateParam, int timeOut = 0) {
            var result = false;
            var ptr = CopyStruct(pRateParam);
            var ptr2 = CopyStruct(pTarget);
            asyncId = PublishAsyncId();
            result = DataStore_RateObjectAsyncInt(ptr2, ptr, asyncId, timeOut);
            Util_UnmanagedManager.FreeHGlobal(ptr, true);
            Util_UnmanagedManager.FreeHGlobal(ptr2, true);

            return result;
        }


        /// <summary>
        /// Reads the rating info produced by a single rate request.
        /// </summary>
        public static void DataStore_RateObjectResult(ref WUNP_ASYNCRESULT asyncResult,
            ref WUNP_DATASTORERATINGINFO info) {
            asyncResult.GetAsyncResultParam1(ref info);
        }


        /// <summary>
        /// Batch rating request marshaled with ExchangeIntPtr.
        /// </summary>
        public static bool DataStore_RateObjectAsyncByDataList(ref uint asyncId, ref WUNP_DATASTORERATEOBJECTDATALIST pParam,
                                                 int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = pParam.ExchangeIntPtr(ref l);
            asyncId = PublishAsyncId();
            result = DataStore_RateObjectAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// First output holds the rating infos and second holds the per-item results.
        /// </summary>
        public static void DataStore_RateObjectByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTORERATINGINFO> info, ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }

        /// <summary>
        /// List overload: one rate parameter and one post parameter per target, so it passes
        /// useOneParam as false to the private worker.
        /// </summary>
        public static bool DataStore_RateObjectsWithPosting(ref uint asyncId,
            ref List<WUNP_DATASTORERATINGTARGET> pParam, ref List<WUNP_DATASTORERATEOBJECTPARAM> pObject,
            ref List<WUNP_DATASTOREPOSTPARAM> pPostParam, bool transactional, int timeOut = 0) {
            return DataStore_RateObjectsWithPosting(ref asyncId, ref pParam, ref pObject, ref pPostParam, false,
                transactional, timeOut);
        }

        /// <summary>
        /// Single-parameter overload: the one rate parameter and one post parameter are wrapped in
        /// one-element lists, and useOneParam is passed as true so the native side is told that
        /// only one of each was supplied.
        /// </summary>
        public static bool DataStore_RateObjectsWithPosting(ref uint asyncId,
            ref List<WUNP_DATASTORERATINGTARGET> pParam, ref WUNP_DATASTORERATEOBJECTPARAM pObject,
            ref WUNP_DATASTOREPOSTPARAM pPostParam, bool transactional, int timeOut = 0) {
            var objectsList = new List<WUNP_DATASTORERATEOBJECTPARAM>();
            objectsList.Add(pObject);
            var postObjectList = new List<WUNP_DATASTOREPOSTPARAM>();
            postObjectList.Add(pPostParam);

            return DataStore_RateObjectsWithPosting(ref asyncId, ref pParam, ref objectsList, ref postObjectList, true,
                transactional, timeOut);
        }

        /// <summary>
        /// Shared worker for both public overloads. Targets and rate parameters become unmanaged
        /// arrays; each post parameter is exchanged separately and its pointer gathered, and those
        /// pointers are then turned into an array of their own. All blocks end up in l.
        /// </summary>
        private static bool DataStore_RateObjectsWithPosting(ref uint asyncId,
            ref List<WUNP_DATASTORERATINGTARGET> pParam, ref List<WUNP_DATASTORERATEOBJECTPARAM> pObject,
            ref List<WUNP_DATASTOREPOSTPARAM> pPostParam, bool useOneParam, bool transactional, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            // ListToIntPtr copies the target list into one unmanaged array and adds that block to
            // l.
            var pList = CppArray.ListToIntPtr(ref l, ref pParam);
            var pObjList = CppArray.ListToIntPtr(ref l, ref pObject);


            // pPostList is a managed list of pointers to each exchanged post parameter, in the
            // order of pPostParam; its unmanaged copy is made below.
            var pPostList = new List<System.IntPtr>();
            foreach (var param in pPostParam) {
                // Each post parameter's own blocks go into the shared list l, so they are freed in
                // the same loop as everything else.
                pPostList.Add(param.ExchangeIntPtr(ref l, 0u));
            }

            // Builds the unmanaged array of post-parameter pointers that the native call receives.
            var pPostObjList = CppArray.ListToIntPtr(ref l, ref pPostList);

            asyncId = PublishAsyncId();
            // Both flags go to the native side as ints, 1 for true and 0 for false; for example
            // the single-parameter overload with transactional false sends 1 and 0.
            result = DataStore_RateObjectsWithPostingInt(pList, pObjList, pPostObjList, useOneParam?1:0, transactional?1:0, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// Reads the rating infos and per-item results of a rate-with-posting request.
        /// </summary>
        public static void DataStore_RateObjectsWithPostingResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTORERATINGINFO> info, ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }


        /// <summary>
        /// accessPassword is passed to the native side by value; only the target struct is copied
        /// to unmanaged memory.
        /// </summary>
        public static bool DataStore_GetRatingAsync(ref uint asyncId, ref WUNP_DATASTORERATINGTARGET pParam, ulong accessPassword, int timeOut = 0) {
            var result = false;
            var ptr = CopyStruct(pParam);
            asyncId = PublishAsyncId();
            result = DataStore_GetRatingAsyncInt(ptr, accessPassword, asyncId, timeOut);
            Util_UnmanagedManager.FreeHGlobal(ptr, true);

            return result;
        }

        /// <summary>
        /// Reads the rating info for the requested target.
        /// </summary>
        public static void DataStore_GetRatingResult(ref WUNP_ASYNCRESULT asyncResult,
            ref WUNP_DATASTORERATINGINFO info) {
            asyncResult.GetAsyncResultParam1(ref info);
        }


        /// <summary>
        /// The data ids are sent as a single unmanaged ulong array.
        /// </summary>
        public static bool DataStore_GetRatingAsyncByDataList(ref uint asyncId, ref List<ulong> pParam, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = CppArray.ListToIntPtr(ref l, ref pParam);
            asyncId = PublishAsyncId();
            result = DataStore_GetRatingAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// The rating output is a nested list, read as the first output; the per-item results are
        /// read from the second.
        /// </summary>
        public static void DataStore_GetRatingByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<List<WUNP_DATASTORERATINGINFO>> info, ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }


        /// <summary>
        /// Same shape as DataStore_GetRatingAsync but calls the native reset; the target block is
        /// freed after the call.
        /// </summary>
        public static bool DataStore_ResetRatingAsync(ref uint asyncId, ref WUNP_DATASTORERATINGTARGET pParam,
            ulong accessPassword, int timeOut = 0) {
            var result = false;

            var ptr = CopyStruct(pParam);
            asyncId = PublishAsyncId();
            result = DataStore_ResetRatingAsyncInt(ptr, accessPassword, asyncId, timeOut);
            Util_UnmanagedManager.FreeHGlobal(ptr, true);

            return result;
        }

        /// <summary>
        /// Builds the native data-list struct by hand: the transactional flag becomes 1 or 0 (1 by
        /// default) and dataIds points at an unmanaged ulong array.
        /// </summary>
        public static bool DataStore_ResetRatingAsyncByDataList(ref uint asyncId, ref List<ulong> dataIds,
                                                                bool transactional = true, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var dataArray = new WUNP_DATASTORERESETRATINGDATALIST_INT();
            dataArray.transactional = transactional ? 1 : 0;
            // dataIds must be filled before the struct is copied below, because the copy is what
            // the native call reads.
            dataArray.dataIds = CppArray.ListToIntPtr(ref l, ref dataIds);
            var p = CopyStruct(dataArray);
            // The struct's own block is added after the id array, so the loop frees both blocks.
            l.Add(p);
            asyncId = PublishAsyncId();
            result = DataStore_ResetRatingAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// The reset batch returns only per-item results.
        /// </summary>
        public static void DataStore_ResetRatingByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
                                                                 ref List<WUNP_DATASTORERESULT> resultList) {
            asyncResult.GetAsyncResultParam1(ref resultList);
        }



        /// <summary>
        /// All arguments are plain values, so nothing is allocated and nothing needs freeing.
        /// </summary>
        public static bool DataStore_GetPersistenceInfoAsync(ref uint asyncId, uint principalId, ushort slotId, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = DataStore_GetPersistenceInfoAsyncInt(principalId, slotId, asyncId, timeOut);

            return result;
        }

        /// <summary>
        /// Reads the persistence info for the requested principal and slot.
        /// </summary>
        public static void DataStore_GetPersistenceInfoResult(ref WUNP_ASYNCRESULT asyncResult, ref WUNP_DATASTOREPERSISTENCEINFO info) {
            asyncResult.GetAsyncResultParam1(ref info);
        }


        /// <summary>
        /// The principal id and an unmanaged array of slot ids are packed into a native struct,
        /// which is copied and then freed together with the array.
        /// </summary>
        public static bool DataStore_GetPersistenceInfoAsyncByDataList(ref uint asyncId, uint pid,
                           List<ushort> persistenceSlotIds, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var param = new WUNP_DATASTOREGETPERSISTENCEINFODATALIST_INT();
            param.pid = pid;
            param.persistenceSlotIds = CppArray.ListToIntPtr(ref l, ref persistenceSlotIds);
            var p = CopyStruct(param);
            l.Add(p);
            asyncId = PublishAsyncId();
            result = DataStore_GetPersistenceInfoAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }


        /// <summary>
        /// First output holds the persistence infos and second holds the per-item results.
        /// </summary>
        public static void DataStore_GetPersistenceInfoByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTOREPERSISTENCEINFO> info, ref List<WUNP_DATASTORERESULT> resultList)
        {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }



        /// <summary>
        /// deleteFlag is sent as 1 or 0; no unmanaged memory is involved.
        /// </summary>
        public static bool DataStore_PerpetuateObjectAsync(ref uint asyncId, ushort slotId, ulong dataId, bool deleteFlag, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = DataStore_PerpetuateObjectAsyncInt(slotId, dataId, deleteFlag?1:0, asyncId, timeOut);

            return result;
        }

        /// <summary>
        /// Same as DataStore_PerpetuateObjectAsync but takes no data id.
        /// </summary>
        public static bool DataStore_UnperpetuateObjectAsync(ref uint asyncId, ushort slotId, bool deleteFlag, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = DataStore_UnperpetuateObjectAsyncInt(slotId, deleteFlag?1:0, asyncId, timeOut);

            return result;
        }



        /// <summary>
        /// Only the data id is passed, by value.
        /// </summary>
        public static bool DataStore_GetPasswordInfoAsync(ref uint asyncId, ulong dataId, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = DataStore_GetPasswordInfoAsyncInt(dataId, asyncId, timeOut);

            return result;
        }

        /// <summary>
        /// Reads the password info for the requested data id.
        /// </summary>
        public static void DataStore_GetPasswordInfoResult(ref WUNP_ASYNCRESULT asyncResult, 
                                                    ref WUNP_DATASTOREPASSWORDINFO info) {
            asyncResult.GetAsyncResultParam1(ref info);
        }


        /// <summary>
        /// Wraps an unmanaged array of data ids in the native data-list struct; both blocks are
        /// freed after the call.
        /// </summary>
        public static bool DataStore_GetPasswordInfoAsyncByDataList(ref uint asyncId, ref List<ulong> dataIds, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var param = new WUNP_DATASTOREGETPASSWORDINFODATALIST_INT();
            param.dataIds = CppArray.ListToIntPtr(ref l, ref dataIds);
            var p = CopyStruct(param);
            l.Add(p);
            asyncId = PublishAsyncId();
            result = DataStore_GetPasswordInfoAsyncByDataListInt(p, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }
        

        /// <summary>
        /// First output holds the password infos and second holds the per-item results.
        /// </summary>
        public static void DataStore_GetPasswordInfoByDataListResult(ref WUNP_ASYNCRESULT asyncResult,
            ref List<WUNP_DATASTOREPASSWORDINFO> info, ref List<WUNP_DATASTORERESULT> resultList)
        {
            asyncResult.GetAsyncResultParam1(ref info);
            asyncResult.GetAsyncResultParam2(ref resultList);
        }


        /// <summary>
        /// Settings requests also get an async id, but they take no timeout and allocate nothing.
        /// </summary>
        public static bool DataStore_SetHttpThreadPriority(ref uint asyncId, uint priority) {
            asyncId = PublishAsyncId();
            return DataStore_SetHttpThreadPriorityInt(asyncId, priority);
        }

        /// <summary>
        /// The priority value arrives later and is read with DataStore_GetHttpThreadPriorityResult.
        /// </summary>
        public static bool DataStore_GetHttpThreadPriority(ref uint asyncId) {
            asyncId = PublishAsyncId();
            return DataStore_GetHttpThreadPriorityInt(asyncId);
        }

        /// <summary>
        /// Copies the priority from the finished request into the caller's uint.
        /// </summary>
        public static void DataStore_GetHttpThreadPriorityResult(ref WUNP_ASYNCRESULT asyncResult,
            ref uint priority) {
            asyncResult.GetAsyncResultParam1(ref priority);
        }


        /// <summary>
        /// Sends the requested relay buffer size together with a new async id.
        /// </summary>
        public static bool DataStore_SetRelayBufferSize(ref uint asyncId, uint bufferSize) {
            asyncId = PublishAsyncId();
            return DataStore_SetRelayBufferSizeInt(asyncId, bufferSize);
        }

        /// <summary>
        /// The size is read later with DataStore_GetRelayBufferSizeResult.
        /// </summary>
        public static bool DataStore_GetRelayBufferSize(ref uint asyncId) {
            asyncId = PublishAsyncId();
            return DataStore_GetRelayBufferSizeInt(asyncId);
        }

        /// <summary>
        /// Copies the relay buffer size into the caller's uint.
        /// </summary>
        public static void DataStore_GetRelayBufferSizeResult(ref WUNP_ASYNCRESULT asyncResult,
            ref uint size) {
            asyncResult.GetAsyncResultParam1(ref size);
        }


        /// <summary>
        /// Sends the HTTP buffer size together with a new async id.
        /// </summary>
        public static bool DataStore_SetHttpBufferSize(ref uint asyncId, uint bufferSize) {
            asyncId = PublishAsyncId();
            return DataStore_SetHttpBufferSizeInt(asyncId, bufferSize);
        }



        /// <summary>
        /// The size is read later with DataStore_GetHttpBufferSizeResult.
        /// </summary>
        public static bool DataStore_GetHttpBufferSize(ref uint asyncId) {
            asyncId = PublishAsyncId();
            return DataStore_GetHttpBufferSizeInt(asyncId);
        }

        /// <summary>
        /// Copies the HTTP buffer size into the caller's uint.
        /// </summary>
        public static void DataStore_GetHttpBufferSizeResult(ref WUNP_ASYNCRESULT asyncResult,
            ref uint size) {
            asyncResult.GetAsyncResultParam1(ref size);
        }

        /// <summary>
        /// Takes a throughput figure and a minimum timeout in milliseconds, which defaults to 60000
        /// (one minute); both are passed to the native call unchanged.
        /// </summary>
        public static bool DataStore_SetDataTransferTimeout(ref uint asyncId, uint timeoutBytesPerSecond, int minimumTimeoutMilliSecond = 60000) {
            asyncId = PublishAsyncId();
            return DataStore_SetDataTransferTimeoutInt(asyncId, timeoutBytesPerSecond, minimumTimeoutMilliSecond);
        }

        #endregion

        #region Ranking
        /// <summary>
        /// Turns a native pointer into managed cache results: CppArray_INT reads the array header
        /// at src, CppArray lists its element pointers, and each pointer is converted into a
        /// WUNP_RANKINGCACHEDRESULT. An empty native array gives an empty list. Nothing is freed
        /// here.
        /// </summary>
        private static List<WUNP_RANKINGCACHEDRESULT> Ranking_ExchangeRankingCacheResults(System.IntPtr src)
        {
            List<WUNP_RANKINGCACHEDRESULT> result = new List<WUNP_RANKINGCACHEDRESULT>();

            List<IntPtr> ptr_List = new List<IntPtr>();
            CppArray array_top_level = new CppArray(new CppArray_INT(src).ptr);
            array_top_level.ToList(ref ptr_List);

            foreach(IntPtr p in ptr_List)
            {
                result.Add(new WUNP_RANKINGCACHEDRESULT(p));
            }

            return result;
        }

        /// <summary>
        /// The common data bytes are copied into a single unmanaged array; that is the only block
        /// in l.
        /// </summary>
        public static bool Ranking_UploadCommonDataAsync(ref uint asyncId,
                ref List<byte> pParam, ulong nexUniqueId, int timeOut = 0) {
            var result = false;

            var l = new List<System.IntPtr>();
            var p = CppArray.ListToIntPtr(ref l, ref pParam);

            asyncId = PublishAsyncId();
            result = Ranking_UploadCommonDataAsyncInt(p, nexUniqueId, asyncId, timeOut);
            foreach (var pp in l) {
                Util_UnmanagedManager.FreeHGlobal(pp, true);
            }

            return result;
        }

        /// <summary>
        /// Only the unique id is sent, by value, so nothing is allocated.
        /// </summary>
        public static bool Ranking_DeleteCommonDataAsync(ref uint asyncId,
                ulong nexUniqueId, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = Ranking_DeleteCommonDataAsyncInt(nexUniqueId, asyncId, timeOut);

            return result;
        }

        /// <summary>
        /// The data is read later with Ranking_GetCommonDataResult.
        /// </summary>
        public static bool Ranking_GetCommonDataAsync(ref uint asyncId,
                                                    ulong nexUniqueId, int timeOut = 0) {
            asyncId = PublishAsyncId();
            var result = Ranking_GetCommonDataAsyncInt(nexUniqueId, asyncId, timeOut);

            return result;
        }

        /// <summary>
        /// Copies the returned common data bytes into the caller's list.
        /// </summary>
        public static void Ranking_GetCommonDataResult(ref WUNP_ASYNCRESULT asyncResult, 
                                            ref List<byte> data) {
            asyncResult.GetAsyncResultParam1(ref data);
        }

        /// <summary>
        /// ExchangeIntPtr marshals the score struct and any buffers it references into ptrList. The
        /// native upload gets the top-level pointer, and every block is freed afterwards.
        /// </summary>
        public static bool Ranking_UploadScoreAsync(ref uint asyncId, ref WUNP_RANKINGSCORE pParam,
                                                    ulong nexUniqueId, int timeOut = 0) {
            var result = false;

            var ptrList = new List<System.IntPtr>();
            var ptrToken = pParam.ExchangeIntPtr(ref ptrList);

            asyncId = PublishAsyncId();
            result = Ranking_UploadScoreAsyncInt(ptrToken, nexUniqueId, asyncId, timeOut);

            foreach (var param in ptrList) {
                Util_UnmanagedManager.FreeHGlobal(param, true);
            }

            return result;
        }
        #endregion
}
