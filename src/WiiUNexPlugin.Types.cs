/*
 * Declares the data shapes the plugin exchanges for NEX services (ranking, ranking2, subscriber,
 * data store) and for Pia (session, transport, sync, clone). There are two kinds. Managed structs
 * and classes carry lists and strings that callers fill in, and their ExchangeIntPtr methods turn
 * them into an IntPtr through the CopyStruct, HandOver or CppArray helpers. Sequential-layout
 * structs, many suffixed _INT, hold only numbers and IntPtrs. Results travel the other way:
 * WUNP_ASYNCRESULT mirrors WUNP_ASYNCRESULT_INT but holds objects, and a few types rebuild
 * themselves from an IntPtr through TakeOver in their constructors. Every request kind is tagged
 * with a WUNP_ASYNCRESULT_NUM value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class WiiUNexPlugin
{
    /// <summary>
    /// Base value for the Pia (WUPP_) half of WUNP_ASYNCRESULT_NUM. The 60 NEX members before it
    /// take 0 through 59, so the Pia members run from 1000 (CLONE_CREATE) to 1054
    /// (TRANSPORT_START_SEND). The two ranges stay apart as long as the NEX block has fewer than
    /// 1000 entries.
    /// </summary>
    public const int PIA_ASYNCRESULT_NUM_FIRST = 1000;

    /// <summary>
    /// Values are implicit and positional. Inserting or removing a member shifts every later member
    /// of the same block by one, so anything that compares these numbers numerically must change in
    /// step. The underlying type is int.
    /// </summary>
    public enum WUNP_ASYNCRESULT_NUM
    {
        /// <summary>
        /// Value 0, which is also default(WUNP_ASYNCRESULT_NUM), so an asyncNum that was never set
        /// reads as NGS_LOGIN.
        /// </summary>
        WUNP_ASYNCRESULT_NUM_NGS_LOGIN,
        WUNP_ASYNCRESULT_NUM_NGS_LOGOUT,
        WUNP_ASYNCRESULT_NUM_NGS_GETUNIQUEID,
        WUNP_ASYNCRESULT_NUM_GETRANKINGBYPIDLIST,
        WUNP_ASYNCRESULT_NUM_GETRANKINGBYUIDLIST,
        WUNP_ASYNCRESULT_NUM_GETAPPROXORDER,
        WUNP_ASYNCRESULT_NUM_CHANGEATTRIBUTES,
        WUNP_ASYNCRESULT_NUM_GETCACHEDTOPXRANKINGS,
        WUNP_ASYNCRESULT_NUM_TOUCHOBJECT,
        WUNP_ASYNCRESULT_NUM_CHANGEMETA,
        WUNP_ASYNCRESULT_NUM_CHANGEMETA_DATALIST,
        WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT,
        WUNP_ASYNCRESULT_NUM_DELETECOMMONDATA,
        WUNP_ASYNCRESULT_NUM_DELETEOBJECT,
        WUNP_ASYNCRESULT_NUM_DELETEOBJECT_DATALIST,
        WUNP_ASYNCRESULT_NUM_DELETESCORE,
        WUNP_ASYNCRESULT_NUM_GETCOMMONDATA,
        WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE,
        WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY,
        WUNP_ASYNCRESULT_NUM_GETMETA,
        WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST,
        WUNP_ASYNCRESULT_NUM_GETOBJECT,
        WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO,
        WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO_DATALIST,
        WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO,
        WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO_DATALIST,
        WUNP_ASYNCRESULT_NUM_GETRANKING,
        WUNP_ASYNCRESULT_NUM_GETRATING,
        WUNP_ASYNCRESULT_NUM_GETRATING_DATALIST,
        WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE,
        WUNP_ASYNCRESULT_NUM_GETSTATS,
        WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT,
        WUNP_ASYNCRESULT_NUM_POSTMETA,
        WUNP_ASYNCRESULT_NUM_POSTMETA_DATALIST,
        WUNP_ASYNCRESULT_NUM_POSTOBJECT,
        WUNP_ASYNCRESULT_NUM_RANKING2_DELETECOMMONDATA,
        WUNP_ASYNCRESULT_NUM_RANKING2_GETCATEGORYSETTING,
        WUNP_ASYNCRESULT_NUM_RANKING2_GETCOMMONDATA,
        WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKING,
        WUNP_ASYNCRESULT_NUM_RANKING2_GETRANKINGBYLISTPARAM,
        WUNP_ASYNCRESULT_NUM_RANKING2_PUTCOMMONDATA,
        WUNP_ASYNCRESULT_NUM_RANKING2_PUTSCORE,
        WUNP_ASYNCRESULT_NUM_RATEOBJECT,
        WUNP_ASYNCRESULT_NUM_RATEOBJECTSWITHPOSTING,
        WUNP_ASYNCRESULT_NUM_RATEOBJECT_DATALIST,
        WUNP_ASYNCRESULT_NUM_RESETRATING,
        WUNP_ASYNCRESULT_NUM_RESETRATING_DATALIST,
        WUNP_ASYNCRESULT_NUM_SEARCHOBJECT,
        WUNP_ASYNCRESULT_NUM_SEARCHOBJECTLIGHT,
        WUNP_ASYNCRESULT_NUM_SETDATATRANSFERTIMEOUT,
        WUNP_ASYNCRESULT_NUM_SETHTTPBUFFERSIZE,
        WUNP_ASYNCRESULT_NUM_SETHTTPTHREADPRIORITY,
        WUNP_ASYNCRESULT_NUM_SETRELAYBUFFERSIZE,
        WUNP_ASYNCRESULT_NUM_SUBSCRIBER_DELETECONTENT,
        WUNP_ASYNCRESULT_NUM_SUBSCRIBER_GETCONTENTS,
        WUNP_ASYNCRESULT_NUM_SUBSCRIBER_POSTCONTENT,
        WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT,
        WUNP_ASYNCRESULT_NUM_UPDATEOBJECT,
        WUNP_ASYNCRESULT_NUM_UPLOADCOMMONDATA,
        /// <summary>
        /// Last NEX member, value 59; the members from 60 to 999 are unused.
        /// </summary>
        WUNP_ASYNCRESULT_NUM_UPLOADSCORE,
        /// <summary>
        /// The explicit assignment restarts numbering at 1000, and the members after it continue
        /// 1001, 1002 and so on up to 1054.
        /// </summary>
        WUPP_ASYNCRESULT_NUM_CLONE_CREATE = PIA_ASYNCRESULT_NUM_FIRST,
        WUPP_ASYNCRESULT_NUM_CLONE_DELETE,
        WUPP_ASYNCRESULT_NUM_CLONE_DELETEALL,
        WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_REGISTER,
        WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER,
        WUPP_ASYNCRESULT_NUM_CLONE_ELEMENT_UNREGISTER_ALL,
        WUPP_ASYNCRESULT_NUM_CLONE_GET_LOCKSTATUS,
        WUPP_ASYNCRESULT_NUM_CLONE_REGISTER,
        WUPP_ASYNCRESULT_NUM_CLONE_REGULATECLOCK,
        WUPP_ASYNCRESULT_NUM_CLONE_START,
        WUPP_ASYNCRESULT_NUM_CLONE_STOP,
        WUPP_ASYNCRESULT_NUM_CLONE_TRYLOCK,
        WUPP_ASYNCRESULT_NUM_CLONE_UNLOCK,
        WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER,
        WUPP_ASYNCRESULT_NUM_CLONE_UNREGISTER_ALL,
        WUPP_ASYNCRESULT_NUM_SESSION_BROWSE,
        WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOIN,
        WUPP_ASYNCRESULT_NUM_SESSION_CANCELJOINRANDOM,
        WUPP_ASYNCRESULT_NUM_SESSION_CLEANUP,
        WUPP_ASYNCRESULT_NUM_SESSION_CLEAR_SYSTEMPASSWORD,
        WUPP_ASYNCRESULT_NUM_SESSION_CLOSE,
        WUPP_ASYNCRESULT_NUM_SESSION_CLOSEPARTICIPATION,
        WUPP_ASYNCRESULT_NUM_SESSION_CREATE,
        WUPP_ASYNCRESULT_NUM_SESSION_DESTROYJOINTSESSION,
        WUPP_ASYNCRESULT_NUM_SESSION_GENERATE_SYSTEMPASSWORD,
        WUPP_ASYNCRESULT_NUM_SESSION_GET_SYSTEMPASSWORD,
        WUPP_ASYNCRESULT_NUM_SESSION_ISUPDATABLESELECTIONPRIORITY,
        WUPP_ASYNCRESULT_NUM_SESSION_JOIN,
        WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOM,
        WUPP_ASYNCRESULT_NUM_SESSION_JOINRANDOMJOINTSESSION,
        WUPP_ASYNCRESULT_NUM_SESSION_LEAVE,
        WUPP_ASYNCRESULT_NUM_SESSION_MODIFYATTRIBUTE,
        WUPP_ASYNCRESULT_NUM_SESSION_OPEN,
        WUPP_ASYNCRESULT_NUM_SESSION_OPENPARTICIPATION,
        WUPP_ASYNCRESULT_NUM_SESSION_STARTUP,
        WUPP_ASYNCRESULT_NUM_SESSION_UPDATEAPPLICATIONDATA,
        WUPP_ASYNCRESULT_NUM_SESSION_UPDATESELECTIONPRIORITY,
        WUPP_ASYNCRESULT_NUM_SESSION_UPDATESESSIONSETTING,
        WUPP_ASYNCRESULT_NUM_SYNC_END,
        WUPP_ASYNCRESULT_NUM_SYNC_END_ALONE,
        WUPP_ASYNCRESULT_NUM_SYNC_SET_SENDPERIOD,
        WUPP_ASYNCRESULT_NUM_SYNC_START,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_CANCEL,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_FINISH_SENDENDLESS,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_CURRENT_TRANSFERSETTING,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_SENDPROGRESS,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_GET_THROUGHPUTLIMIT,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_IS_SENDTARGET,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_REJECT_REQUEST,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_RESET,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_RELIABLE,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_SEND_UNRELIABLE,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_SET_THROUGHPUTLIMIT,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_START_RECEIVE,
        WUPP_ASYNCRESULT_NUM_TRANSPORT_START_SEND
    }

    /// <summary>
    /// RANKING_MODE_RANGE is 0 and RANKING_MODE_NEAR is 1, so a default WUNP_RANKINGORDER asks for
    /// RANGE.
    /// </summary>
    public enum RankingMode { RANKING_MODE_RANGE, RANKING_MODE_NEAR }
    public enum OrderBy { ASC, DESC }
    /// <summary>
    /// OrderCalculation, TimeScope, UpdateMode and several enums below have no named members. Their
    /// only values are 0 (the default) and whatever integers callers cast in, and nothing in this
    /// file range-checks those casts.
    /// </summary>
    public enum OrderCalculation { }
    public enum FilterGroupIndex { FILTER_GROUP_INDEX_NONE }
    public enum TimeScope { }
    public enum UpdateMode { }
    /// <summary>
    /// Marked [Flags] but has no named bits, so StatsFlag values are built by casting integers; 0
    /// means no bits set.
    /// </summary>
    [Flags] public enum StatsFlag { }
    public enum Permission { PERMISSION_PUBLIC, PERMISSION_PRIVATE }
    public enum DataStatus { DATA_STATUS_NONE }
    public enum SearchResultTotalCountType { SEARCH_RESULT_TOTAL_EXACT }
    /// <summary>
    /// Bit set stored in WUNP_DATASTORECHANGEMETACOMPAREPARAM.comparisonFlag. Members combine with
    /// |, for example NAME | PERIOD = 0x9.
    /// </summary>
    [Flags] public enum ComparisonFlag
    {
        COMPARISON_FLAG_NONE = 0,
        COMPARISON_FLAG_NAME = 1 << 0,
        COMPARISON_FLAG_ACCESS_PERMISSION = 1 << 1,
        COMPARISON_FLAG_UPDATE_PERMISSION = 1 << 2,
        COMPARISON_FLAG_PERIOD = 1 << 3,
        COMPARISON_FLAG_DATA_TYPE = 1 << 4,
        COMPARISON_FLAG_STATUS = 1 << 5,
        /// <summary>
        /// (1 &lt;&lt; 6) - 1 = 63 = 0x3F, the union of the six single bits above. Adding a seventh
        /// bit without widening this expression would leave it out of ALL.
        /// </summary>
        COMPARISON_FLAG_ALL = (1 << 6) - 1
    }
    [Flags] public enum RatingFlag { }
    public enum SearchType { }
    public enum SearchTarget { }
    public enum SearchSortColumn { }
    public enum SearchSortOrder { }
    /// <summary>
    /// NEED_COMPLETION is bit 6 (0x40) and is the only named bit. It is the type of
    /// WUNP_DATASTOREPOSTPARAM.dataFlag.
    /// </summary>
    [Flags] public enum DataFlag { DATA_FLAG_NONE = 0, DATA_FLAG_NEED_COMPLETION = 0x40 }
    /// <summary>
    /// The named bits are not contiguous: 0x10 and 0x40 have no member. For example, NAME | TAGS
    /// gives 0x21. A value that has 0x10 set still casts fine, but because that bit has no name,
    /// ToString shows the raw number.
    /// </summary>
    [Flags] public enum ModificationFlag
    {
        MODIFICATION_FLAG_NONE = 0,
        MODIFICATION_FLAG_NAME = 0x1,
        MODIFICATION_FLAG_ACCESS_PERMISSION = 0x2,
        MODIFICATION_FLAG_UPDATE_PERMISSION = 0x4,
        MODIFICATION_FLAG_PERIOD = 0x8,
        MODIFICATION_FLAG_TAGS = 0x20,
        MODIFICATION_FLAG_DATA_TYPE = 0x80
    }
    [Flags] public enum ResultFlag { }
    [Flags] public enum Ranking2GetOptionFlags { }
    [Flags] public enum Ranking2SortFlags { }
    /// <summary>
    /// USER_RANKING is 0, NEAR_RANKING 1, RANGE_RANKING 2 and FRIEND_RANKING 3; the default is
    /// USER_RANKING.
    /// </summary>
    public enum Ranking2Mode { USER_RANKING, NEAR_RANKING, RANGE_RANKING, FRIEND_RANKING }

    //==============================
    // Async results
    //==============================

    /// <summary>
    /// One finished request as the native side queues it. param1/param2 are handles to the
    /// managed results (or native arrays for the cached ranking and subscriber results).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_ASYNCRESULT_INT
    {
        /// <summary>
        /// Sequential layout keeps declaration order. The four 4-byte fields sit at offsets 0, 4, 8
        /// and 12 (asyncNum counts as an int-based enum), and param1 follows at 16. param2 lands at
        /// 20 in a 32-bit process or 24 in a 64-bit one, so reordering or inserting a field moves
        /// every later offset.
        /// </summary>
        public uint asyncId;
        public WUNP_ASYNCRESULT_NUM asyncNum;
        public uint netErrCode;
        public int returnCode;
        public IntPtr param1;
        public IntPtr param2;
    }

    /// <summary>
    /// Managed counterpart of WUNP_ASYNCRESULT_INT: the same four numeric fields, but param1 and
    /// param2 hold objects instead of IntPtrs, so results are read back by type test rather than by
    /// pointer.
    /// </summary>
    public class WUNP_ASYNCRESULT
    {
        public uint asyncId;
        public WUNP_ASYNCRESULT_NUM asyncNum;
        public uint netErrCode;
        public int returnCode;
        public object param1;
        public object param2;

        /// <summary>
        /// Copies param1 into v only when param1 is a T. If param1 is null or of another type, v
        /// keeps whatever the caller put in it, so callers should preset v. For a value-type T the
        /// boxed object is unboxed into a copy. Example: with param1 holding a WUNP_RANKINGSTATS
        /// and T = WUNP_RANKINGRESULT, v is left untouched.
        /// </summary>
        public void GetAsyncResultParam1<T>(ref T v)
        {
            if (param1 is T)
            {
                v = (T)param1;
            }
        }

        /// <summary>
        /// Same rule as GetAsyncResultParam1, applied to param2: v is assigned only on a type
        /// match, and is otherwise left as passed in.
        /// </summary>
        public void GetAsyncResultParam2<T>(ref T v)
        {
            if (param2 is T)
            {
                v = (T)param2;
            }
        }
    }

    //==============================
    // Ranking
    //==============================

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_RANKINGORDER
    {
        /// <summary>
        /// Sequential layout with int-sized enums. mode, category, score, flags, orderCalc and
        /// groupIndex fill offsets 0 to 20, groupNum is at 24, and three padding bytes follow
        /// before timeScope at 28. offset is at 32 and length at 36, giving a 40-byte struct, so
        /// field order matters to anything reading the copy.
        /// </summary>
        public RankingMode mode;
        public uint category;
        public uint score;
        public StatsFlag flags;
        public OrderCalculation orderCalc;
        public FilterGroupIndex groupIndex;
        public byte groupNum;
        public TimeScope timeScope;
        public uint offset;
        public byte length;

        /// <summary>
        /// Result comes from CopyStruct applied to this struct. useptr is passed on by reference,
        /// so the helper works on the caller's own list rather than on a copy of the reference.
        /// </summary>
        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return CopyStruct(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_RANKINGSCORE
    {
        /// <summary>
        /// group0 and group1 are adjacent single bytes placed before the 8-byte param, so padding
        /// separates them from param in the sequential layout.
        /// </summary>
        public uint category;
        public uint score;
        public OrderBy orderBy;
        public UpdateMode updateMode;
        public byte group0;
        public byte group1;
        public ulong param;

        /// <summary>
        /// Converted through CopyStruct, the same way as WUNP_RANKINGORDER.
        /// </summary>
        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return CopyStruct(this, ref useptr);
        }
    }

    /// <summary>
    /// commonData has no initializer, so it stays null unless the code building the row assigns a
    /// list.
    /// </summary>
    public class WUNP_RANKINGRANKDATA
    {
        public uint principalId;
        public ulong nexUniqueId;
        public uint order;
        public uint category;
        public uint score;
        public byte group0;
        public byte group1;
        public ulong param;
        public List<byte> commonData;
    }

    public class WUNP_RANKINGRESULT
    {
        /// <summary>
        /// Starts as an empty list, so a result with no rows can be enumerated without a null
        /// check.
        /// </summary>
        public List<WUNP_RANKINGRANKDATA> rankDataList = new List<WUNP_RANKINGRANKDATA>();
    }

    public class WUNP_RANKINGSTATS
    {
        public uint count;
        public double sum;
        public double min;
        public double max;
        public double average;
    }

    public struct WUNP_RANKINGCHANGEATTRB
    {
        public byte group0;
        public byte group1;
        public ulong param;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // Converted through HandOver rather than CopyStruct, even though every field is a
            // plain number; the IntPtr is whatever HandOver returns for this type.
            return HandOver(this, ref useptr);
        }
    }

    public struct WUNP_GETCACHEDTOPXRANKINGSPARAM
    {
        /// <summary>
        /// No initializer, so a default instance carries null categories into HandOver.
        /// </summary>
        public List<uint> categories;
        public byte length;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    public class WUNP_RANKINGCACHEDRESULT
    {
        public WUNP_RANKINGRESULT result;

        /// <summary>
        /// Wraps a pointer result: TakeOver&lt;WUNP_RANKINGRESULT&gt;(src) builds the
        /// WUNP_RANKINGRESULT, and the constructor keeps it in result, so this class is only a
        /// holder around that one object.
        /// </summary>
        public WUNP_RANKINGCACHEDRESULT(IntPtr src)
        {
            result = TakeOver<WUNP_RANKINGRESULT>(src);
        }
    }

    //==============================
    // Ranking2
    //==============================

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_RANKING2SCOREDATA
    {
        public uint category;
        public ulong misc;
        public uint score;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_RANKING2PUTSCOREPARAM_INT
    {
        public ulong nexUniqueId;
        /// <summary>
        /// Holds only an address; the score data array it points at is built apart from this
        /// struct, and nothing here records its length.
        /// </summary>
        public IntPtr ranking2ScoreDataList;
    }

    public class WUNP_RANKING2COMMONDATA
    {
        public string userName;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // Only userName is converted. It goes to CppArray.StringToIntPtr together with the
            // caller's useptr list, and the helper's IntPtr is returned unchanged.
            return CppArray.StringToIntPtr(ref useptr, userName);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_PUTCOMMONDATAPARAM_INT
    {
        public ulong nexUniqueId;
        public IntPtr ranking2CommonData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_GETCOMMONDATAPARAM_INT
    {
        /// <summary>
        /// A plain uint here, whereas the managed Ranking2GetOptionFlags is an int-based enum; both
        /// occupy four bytes.
        /// </summary>
        public uint optionFlags;
        public uint principalId;
        public ulong nexUniqueId;
    }

    /// <summary>
    /// C# structs default to sequential layout, so even without the attribute, the declared field
    /// order is what CopyStruct works from. The byte fields length and seasonsToGoBack each
    /// introduce padding before the next wider field.
    /// </summary>
    public struct WUNP_RANKING2GETPARAM
    {
        public ulong nexUniqueId;
        public uint principalId;
        public uint category;
        public uint offset;
        public byte length;
        public Ranking2GetOptionFlags optionFlags;
        public Ranking2SortFlags sortFlags;
        public Ranking2Mode mode;
        public byte seasonsToGoBack;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return CopyStruct(this, ref useptr);
        }
    }

    public struct WUNP_RANKING2GETBYLISTPARAM
    {
        public uint category;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // Converted through HandOver, although the struct carries a single uint.
            return HandOver(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_GETRANKINGBYLISTPARAM_INT
    {
        /// <summary>
        /// Both members are addresses built elsewhere; the struct stores no data beyond the two
        /// pointers, and no list lengths.
        /// </summary>
        public IntPtr ranking2GetByListParam;
        public IntPtr principalIdList;
    }

    public class WUNP_RANKING2RANKDATA
    {
        public uint rank;
        public uint principalId;
        public ulong nexUniqueId;
        public uint score;
        public ulong misc;
        /// <summary>
        /// No initializer, so this is null unless the code building the row sets it.
        /// </summary>
        public WUNP_RANKING2COMMONDATA ranking2CommonData;
    }

    public class WUNP_RANKING2INFO
    {
        /// <summary>
        /// Starts empty, so code can enumerate a ranking with no rows directly.
        /// </summary>
        public List<WUNP_RANKING2RANKDATA> ranking2RankData = new List<WUNP_RANKING2RANKDATA>();
    }

    public class WUNP_RANKING2CATEGORYSETTING
    {
        public uint minimumScore;
        public uint maximumScore;
        public uint lowestRank;
    }

    //==============================
    // Subscriber
    //==============================

    public struct WUNP_POSTCONTENT_PARAM
    {
        /// <summary>
        /// topics has no initializer; a default WUNP_POSTCONTENT_PARAM hands a null list and a null
        /// message to HandOver.
        /// </summary>
        public List<uint> topics;
        public string message;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_GETCONTENT_PARAM
    {
        public uint topic;
        public uint size;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_GETCONTENTS_PARAM_INT
    {
        public IntPtr getContentParams;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DELETECONTENT_PARAM_INT
    {
        /// <summary>
        /// The 8-byte contentId is followed by the topics pointer; in a 32-bit process the struct
        /// is padded to an 8-byte multiple.
        /// </summary>
        public ulong contentId;
        public IntPtr topics;
    }

    public struct WUNP_SUBSCRIBERCONTENT
    {
        public ulong contentId;
        public uint principalId;
        public List<uint> topics;
        public string message;

        /// <summary>
        /// TakeOver&lt;WUNP_SUBSCRIBERCONTENT&gt;(src) produces a full value, and `this =` replaces
        /// every field at once. That single assignment also satisfies C#'s rule that a struct
        /// constructor must assign all fields.
        /// </summary>
        public WUNP_SUBSCRIBERCONTENT(IntPtr src)
        {
            this = TakeOver<WUNP_SUBSCRIBERCONTENT>(src);
        }
    }

    //==============================
    // DataStore
    //==============================

    public struct WUNP_DATETIME
    {
        public short year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;

        /// <summary>
        /// Stores the six values as given, with no range check: month 13 or day 32 is accepted.
        /// </summary>
        public WUNP_DATETIME(short year, byte month, byte day, byte hour, byte minute, byte second)
        {
            this.year = year;
            this.month = month;
            this.day = day;
            this.hour = hour;
            this.minute = minute;
            this.second = second;
        }

        /// <summary>
        /// Every field is 0. A month or day of 0 is not a calendar date, so this value cannot be
        /// mistaken for a real timestamp. It is also exactly what default(WUNP_DATETIME) yields.
        /// </summary>
        public static WUNP_DATETIME InitialInvalid
        {
            get { return new WUNP_DATETIME(0, 0, 0, 0, 0, 0); }
        }
    }

    public struct WUNP_DATASTORERESULTRANGE
    {
        public uint offset;
        public uint size;
    }

    /// <summary>
    /// In a default instance, ownerIds, destinationIds and tags are null, and the four date bounds
    /// equal WUNP_DATETIME.InitialInvalid. resultRange is offset 0, size 0.
    /// </summary>
    public struct WUNP_DATASTORESEARCHPARAM
    {
        public SearchType searchType;
        public List<uint> ownerIds;
        public SearchTarget ownerType;
        public List<uint> destinationIds;
        public ushort dataType;
        public WUNP_DATETIME createdAfter;
        public WUNP_DATETIME createdBefore;
        public WUNP_DATETIME updatedAfter;
        public WUNP_DATETIME updatedBefore;
        public SearchSortColumn sortOrderColumn;
        public SearchSortOrder sortOrder;
        public WUNP_DATASTORERESULTRANGE resultRange;
        public uint resultOption;
        public List<string> tags;
        public uint minimalRatingFrequency;
        public bool totalCountEnabled;
        public bool useCache;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    /// <summary>
    /// accessPermission and updatePermission are structs: unless assigned, their permission is
    /// PERMISSION_PUBLIC (0) and their recipientIds are null.
    /// </summary>
    public class WUNP_DATASTOREMETAINFO
    {
        public ulong dataId;
        public uint ownerId;
        public uint size;
        public string name;
        public ushort dataType;
        public ushort period;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public List<string> tags;
        public WUNP_DATETIME createdTime;
        public WUNP_DATETIME updatedTime;
        public WUNP_DATETIME referredTime;
        public WUNP_DATETIME expireTime;
    }

    public class WUNP_DATASTORESEARCHRESULT
    {
        public uint totalCount;
        /// <summary>
        /// Starts empty, so a search that returns nothing still yields an enumerable list.
        /// </summary>
        public List<WUNP_DATASTOREMETAINFO> dataStoreMetaInfos = new List<WUNP_DATASTOREMETAINFO>();
        public SearchResultTotalCountType totalCountType;
    }

    public class WUNP_DATASTORERESULT
    {
        public ulong dataId;
        public uint netErrCode;
    }

    public class WUNP_DATASTORERATINGINFO
    {
        /// <summary>
        /// sbyte (range -128 to 127), the same type as WUNP_DATASTORERATINGTARGET.slot and
        /// WUNP_DATASTORERATINGINIT.key.
        /// </summary>
        public sbyte slot;
        public long totalValue;
        public uint count;
        public long initialValue;
    }

    public class WUNP_DATASTOREPERSISTENCEINFO
    {
        public uint ownerId;
        public ushort persistenceSlotId;
        public ulong dataId;
    }

    public class WUNP_DATASTOREPASSWORDINFO
    {
        public ulong dataId;
        public ulong accessPassword;
        public ulong updatePassword;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTOREDELETEPARAM
    {
        /// <summary>
        /// Two 8-byte fields with no padding between them, so the sequential struct is 16 bytes.
        /// </summary>
        public ulong dataId;
        public ulong updatePassword;
    }

    public struct WUNP_DATASTOREDELETEDATALIST
    {
        /// <summary>
        /// deleteParams defaults to null, and transactional to false.
        /// </summary>
        public List<WUNP_DATASTOREDELETEPARAM> deleteParams;
        public bool transactional;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTOREUPDATEPARAM
    {
        /// <summary>
        /// Two ulongs followed by a uint make 20 bytes of data; the struct is padded to an 8-byte
        /// multiple after size.
        /// </summary>
        public ulong dataId;
        public ulong updatePassword;
        public uint size;
    }

    /// <summary>
    /// Embedded by value in WUNP_DATASTOREGETPARAM and WUNP_DATASTOREGETMETAPARAM, so copying
    /// either outer struct copies the target too.
    /// </summary>
    public struct WUNP_DATASTOREPERSISTENCETARGET
    {
        public uint ownerId;
        public ushort persistenceSlotId;
    }

    public struct WUNP_DATASTOREGETPARAM
    {
        public ulong dataId;
        public WUNP_DATASTOREPERSISTENCETARGET persistenceTarget;
        public ulong accessPassword;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // Every field, including the nested persistence target, is a value type, and the
            // struct goes through CopyStruct.
            return CopyStruct(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTORETOUCHPARAM
    {
        public ulong dataId;
        public ulong accessPassword;
    }

    public struct WUNP_DATASTOREGETMETAPARAM
    {
        public ulong dataId;
        public WUNP_DATASTOREPERSISTENCETARGET persistenceTarget;
        /// <summary>
        /// ResultFlag has no named bits, so resultOption is set by casting an integer; the default
        /// is 0.
        /// </summary>
        public ResultFlag resultOption;
        public ulong accessPassword;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return CopyStruct(this, ref useptr);
        }
    }

    public struct WUNP_DATASTOREGETMETADATALIST
    {
        public List<WUNP_DATASTOREGETMETAPARAM> dataStoreGetMetaParams;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // The field itself is passed by reference, so if ListToIntPtr assigns to it, the
            // change lands in this struct. Calling this on a copy, such as an element read out of
            // a List, changes only that copy.
            return CppArray.ListToIntPtr(ref useptr, ref dataStoreGetMetaParams);
        }
    }

    public struct WUNP_DATASTOREPERMISSION
    {
        public Permission permission;
        /// <summary>
        /// Defaults: permission is PERMISSION_PUBLIC (value 0) and recipientIds is null.
        /// </summary>
        public List<uint> recipientIds;
    }

    public struct WUNP_DATASTORECHANGEMETACOMPAREPARAM
    {
        /// <summary>
        /// Uses ComparisonFlag bits, while the enclosing WUNP_DATASTORECHANGEMETAPARAM uses
        /// ModificationFlag bits; the two enums assign different values to similarly named bits,
        /// such as PERIOD = 0x8 in both but DATA_TYPE = 0x10 versus 0x80.
        /// </summary>
        public ComparisonFlag comparisonFlag;
        public string name;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public ushort period;
        public ushort dataType;
        public List<string> tags;
        public DataStatus dataStatus;
    }

    public struct WUNP_DATASTORECHANGEMETAPARAM
    {
        public ulong dataId;
        public ModificationFlag modificationFlag;
        public string name;
        public ushort dataType;
        public ushort period;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public List<string> tags;
        public DataStatus dataStatus;
        public ulong updatePassword;
        /// <summary>
        /// Nested by value, so a default change request carries a compare block with
        /// COMPARISON_FLAG_NONE.
        /// </summary>
        public WUNP_DATASTORECHANGEMETACOMPAREPARAM compareParam;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    public struct WUNP_DATASTORECHANGEMETADATALIST
    {
        public List<WUNP_DATASTORECHANGEMETAPARAM> dataStoreChangeMetaParams;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            // The whole struct, list included, goes to HandOver; a null dataStoreChangeMetaParams
            // is passed along as null.
            return HandOver(this, ref useptr);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTORERATINGTARGET
    {
        /// <summary>
        /// The 8-byte dataId is followed by a one-byte slot, so trailing padding fills the struct
        /// out to 16 bytes.
        /// </summary>
        public ulong dataId;
        public sbyte slot;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTORERATEOBJECTPARAM
    {
        /// <summary>
        /// The 4-byte rateValue precedes an 8-byte field, so four padding bytes put accessPassword
        /// at offset 8, for a 16-byte struct.
        /// </summary>
        public int rateValue;
        public ulong accessPassword;
    }

    public struct WUNP_DATASTORERATEOBJECTDATALIST
    {
        /// <summary>
        /// targets and rateParams are separate lists, and nothing in this struct ties their lengths
        /// together.
        /// </summary>
        public List<WUNP_DATASTORERATINGTARGET> targets;
        public List<WUNP_DATASTORERATEOBJECTPARAM> rateParams;
        public bool transactional;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return HandOver(this, ref useptr);
        }
    }

    public struct WUNP_DATASTORERATINGINIT
    {
        /// <summary>
        /// key is an sbyte like the rating slot fields, while min and max are ints; nothing here
        /// checks that min is at most max.
        /// </summary>
        public sbyte key;
        public long initialValue;
        public int min;
        public int max;
        public RatingFlag flag;
    }

    public struct WUNP_DATASTOREPERSISTENCE
    {
        /// <summary>
        /// Embedded by value in WUNP_DATASTOREPOSTPARAM; the default is slotId 0 and deleteLastObj
        /// false.
        /// </summary>
        public ushort slotId;
        public bool deleteLastObj;
    }

    public struct WUNP_DATASTOREPOSTPARAM
    {
        public string name;
        public ushort dataType;
        public ushort period;
        public WUNP_DATASTOREPERMISSION accessPermission;
        public WUNP_DATASTOREPERMISSION updatePermission;
        public DataFlag dataFlag;
        public List<string> tags;
        public List<WUNP_DATASTORERATINGINIT> ratingInits;
        public WUNP_DATASTOREPERSISTENCE persistence;

        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr, uint dataSize)
        {
            // Pairs a copy of this parameter block with dataSize in a KeyValuePair, so the size
            // travels as part of the one object HandOver receives rather than as a separate
            // argument.
            return HandOver(new KeyValuePair<WUNP_DATASTOREPOSTPARAM, uint>(this, dataSize), ref useptr);
        }
    }

    public struct WUNP_DATASTOREDATALIST
    {
        public List<WUNP_DATASTOREPOSTPARAM> dataStorePostParams;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTORERESETRATINGDATALIST_INT
    {
        /// <summary>
        /// An int rather than a bool, keeping this sequential struct to fixed-size integer fields
        /// followed by the dataIds pointer.
        /// </summary>
        public int transactional;
        public IntPtr dataIds;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTOREGETPERSISTENCEINFODATALIST_INT
    {
        /// <summary>
        /// pid is followed by a pointer; in a 64-bit process, four padding bytes sit between them.
        /// </summary>
        public uint pid;
        public IntPtr persistenceSlotIds;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUNP_DATASTOREGETPASSWORDINFODATALIST_INT
    {
        public IntPtr dataIds;
    }
}

public partial class WiiUNexPlugin
{
    //==============================
    // Pia: Session
    //==============================

    public enum Status { STATUS_NOT_CONNECTED, STATUS_MIGRATING_SESSION, STATUS_CONNECTED }
    public enum DisconnectReason { UNKNOWN_REASON, LEAVE_SESSION }
    public enum Mode { MODE_NOTHING }
    public enum SessionType { }
    public enum SelectionMethod { }
    /// <summary>
    /// ATTRIBUTEMODE_NONE is 0, NORMAL 1 and LIST 2; default search attribute entries are therefore
    /// NONE.
    /// </summary>
    public enum WUPP_SESSION_ATTRIBUTEMODE { ATTRIBUTEMODE_NONE, ATTRIBUTEMODE_NORMAL, ATTRIBUTEMODE_LIST }
    public enum WUPP_SESSION_PARTICIPANTSMODE { }

    public struct WUPP_SESSION_STARTUPSETTING
    {
        public int bitRateCheckPacketSize;
        public uint matchMakeGameId;
        public Mode cryptoMode;
        public uint maxSilenceTime;
        public uint keepAliveSendingInterval;
        public int uplinkBitRateLowerLimit;
        public bool isUsingHostMigration;
        /// <summary>
        /// A string in a struct that otherwise holds numbers; a default instance has a null
        /// playerName.
        /// </summary>
        public string playerName;
        public byte language;
    }

    /// <summary>
    /// A class, so it is passed by reference: changes made through one reference are seen by every
    /// holder of the same instance.
    /// </summary>
    public class WUPP_CREATE_SESSION_SETTING
    {
        public uint GameMode;
        public ushort MaxParticipants;
        public ushort MinParticipants;
        public SessionType SessionType;
        public string UserPassword;
        public string Description;
        /// <summary>
        /// Every new instance gets its own six-element array of zeros, but the field is public and
        /// can be replaced with an array of any length or with null.
        /// </summary>
        public uint[] Attributes = new uint[6];
        public bool OpenParticipation;
        public bool GeoIp;
        public uint DisconnectionRate;
        public uint NintendoCountryCode;
        public uint RatingValue;
        public uint ViolationRate;
    }

    public struct WUPP_SESSION_SEARCH_ATTRIBUTE
    {
        public WUPP_SESSION_ATTRIBUTEMODE attributeMode;
        public List<uint> attributes;
        public uint attributeRangeMin;
        public uint attributeRangeMax;
    }

    public struct WUPP_SESSION_SEARCH_PARTICIPANTS
    {
        public WUPP_SESSION_PARTICIPANTSMODE participantsMode;
        public uint participants;
        public uint participantsRangeMin;
        public uint participantsRangeMax;
    }

    public class WUPP_SESSION_SEARCH_CRITERIA
    {
        public uint GameMode;
        public uint ResultRangeOffset;
        public uint ResultRangeSize;
        public SessionType SessionType;
        /// <summary>
        /// Both bounds are WUPP_SESSION_SEARCH_PARTICIPANTS structs, defaulting to mode 0 with all
        /// counts 0.
        /// </summary>
        public WUPP_SESSION_SEARCH_PARTICIPANTS MinParticipants;
        public WUPP_SESSION_SEARCH_PARTICIPANTS MaxParticipants;
        /// <summary>
        /// Six entries created in default state: attributeMode ATTRIBUTEMODE_NONE, attributes null,
        /// and both range bounds 0.
        /// </summary>
        public WUPP_SESSION_SEARCH_ATTRIBUTE[] AttributeList = new WUPP_SESSION_SEARCH_ATTRIBUTE[6];
        public bool ExcludeUserPasswordSet;
        public bool OpenedOnly;
        public bool VacantOnly;
        public bool ExcludeNonHostPid;
        public SelectionMethod SelectionMethod;
        public bool GeoIp;
        public uint ScoreSettingIndex;
        public uint DisconnectionRate;
        public uint NintendoCountryCode;
        public uint RatingValue;
        public uint ViolationRate;
    }

    public struct WUPP_JOIN_SESSION_SETTING
    {
        public uint sessionId;
    }

    public struct WUPP_UPDATE_SESSION_SETTING
    {
        public ushort MaxParticipants;
    }

    public struct WUPP_SESSION_SESSIONINFO
    {
        public uint sessionId;
        public uint GameMode;
        /// <summary>
        /// No initializer, so a default WUPP_SESSION_SESSIONINFO has a null Attributes array.
        /// </summary>
        public uint[] Attributes;
    }

    public struct WUPP_SESSION_UPDATEDATA
    {
        public ulong stationId;
    }

    //==============================
    // Pia: Transport
    //==============================

    public enum TransportProtocol { PROTOCOL_UNRELIABLE, PROTOCOL_RELIABLE }
    public enum WUPP_RESULT { }
    public enum ReliableBroadcastState { STATE_RECEIVE_SUCCESS, STATE_RECEIVE_FAILURE }

    public struct WUPP_TRANSPORT_SENDDATA
    {
        public ulong stationId;
        public int handle;
        /// <summary>
        /// data defaults to null; the handle and stationId default to 0.
        /// </summary>
        public List<byte> data;
    }

    public struct WUPP_TRANSPORT_STARTSEND
    {
        public int handle;
        public List<byte> data;
    }

    public struct WUPP_TRANSPORT_TRANSFERSETTING
    {
        public ulong stationId;
    }

    public struct WUPP_TRANSPORT_RECEIVEDATA
    {
        public ulong stationId;
        public TransportProtocol protocol;
        public int handle;
        public List<byte> buffer;
        public WUPP_RESULT result;

        public WUPP_TRANSPORT_RECEIVEDATA(IntPtr src)
        {
            // Same pattern as WUNP_SUBSCRIBERCONTENT: the value built by TakeOver from src
            // overwrites every field, buffer list included.
            this = TakeOver<WUPP_TRANSPORT_RECEIVEDATA>(src);
        }
    }

    public struct WUPP_TRANSPORT_RELIABLEBROADCAST
    {
        public ulong requestStationId;
        public ReliableBroadcastState state;
        public uint progress;
        public int handle;
        /// <summary>
        /// Nested by value; copying the broadcast struct copies its stationId too.
        /// </summary>
        public WUPP_TRANSPORT_TRANSFERSETTING setting;
        public bool isRunning;
    }

    //==============================
    // Pia: Sync
    //==============================

    public enum SyncState { STATE_NOT_SYNCHRONIZED, STATE_SYNCHRONIZED }

    public struct PIA_SYNC_DATA
    {
        public byte[] data;

        /// <summary>
        /// Allocates size zero bytes. A size of 0 gives an empty array and a negative size throws
        /// OverflowException. A default PIA_SYNC_DATA skips this constructor and has null data.
        /// </summary>
        public PIA_SYNC_DATA(int size)
        {
            data = new byte[size];
        }
    }

    public struct WUPP_SYNC_SETTING
    {
        public uint[] dataUnitSize;
    }

    /// <summary>
    /// A single static instance shared by all code using the class, with 16 zero entries. Because
    /// the struct holds an array reference, copies of s_Sync_Setting still share and modify the
    /// same array.
    /// </summary>
    public static WUPP_SYNC_SETTING s_Sync_Setting = new WUPP_SYNC_SETTING { dataUnitSize = new uint[16] };

    //==============================
    // Pia: Clone
    //==============================

    public enum CloneKind { }
    public enum CloneElementKind { }
    public enum CloneState { STATE_NOT_INITIALIZED, STATE_STOPPED, STATE_STARTED }
    public enum LockStatus { LOCK_STATUS_UNLOCKED, LOCK_STATUS_LOCKED }

    public struct WUPP_CLONE_SETTING
    {
        /// <summary>
        /// The struct has no fields, so CopyStruct receives an empty value.
        /// </summary>
        public IntPtr ExchangeIntPtr(ref List<IntPtr> useptr)
        {
            return CopyStruct(this, ref useptr);
        }
    }

    public struct WUPP_CLONE_PARAM
    {
        public uint cloneId;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUPP_CLONE_PARAM_INT
    {
        public uint cloneId;

        /// <summary>
        /// Copies the single cloneId so the value can go into the sequential-layout form.
        /// </summary>
        public WUPP_CLONE_PARAM_INT(WUPP_CLONE_PARAM src)
        {
            cloneId = src.cloneId;
        }
    }

    public struct WUPP_CLONE_ELEMENT_PARAM
    {
        public uint cloneId;
        public uint elementId;
    }

    public struct WUPP_CLONE_UNREGISTERELEMENT_PARAM
    {
        public uint cloneId;
        public uint elementId;
    }

    public struct WUPP_CLONE_SETELEMENT_PARAM
    {
        public uint cloneId;
        public uint elementId;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WUPP_CLONE_ELEMENT_PARAM_INT
    {
        public uint cloneId;
        public uint elementId;

        /// <summary>
        /// One constructor per source type: WUPP_CLONE_ELEMENT_PARAM and
        /// WUPP_CLONE_UNREGISTERELEMENT_PARAM both reduce to the same cloneId and elementId pair.
        /// </summary>
        public WUPP_CLONE_ELEMENT_PARAM_INT(WUPP_CLONE_ELEMENT_PARAM src)
        {
            cloneId = src.cloneId;
            elementId = src.elementId;
        }

        public WUPP_CLONE_ELEMENT_PARAM_INT(WUPP_CLONE_UNREGISTERELEMENT_PARAM src)
        {
            cloneId = src.cloneId;
            elementId = src.elementId;
        }
    }

    public struct WUPP_CLONE_ELEMENTVALUE
    {
        public uint elementId;
        public uint cloneId;
        public uint stationIdx;
        public CloneKind cloneType;
        public CloneElementKind elementType;
        public WiiUNexPluginUser.WUPP_USERCLONE_TYPENUM elementTypeNo;
        /// <summary>
        /// value has no initializer and is null until assigned; its length is not tied to any
        /// element type here.
        /// </summary>
        public byte[] value;
    }
}
