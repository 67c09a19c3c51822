// Plain stand-in for the console's online servers: the DataStore service and the plugin's transfer settings, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Objects kept by data id with their owner (the principal id that posted them), meta, data,
/// ratings per slot and two passwords; persistence slots per owner; the transfer settings as set.
/// Reading an object needs it public, its owner, a recipient or its access password; changing it
/// the same with the update permission and password. A post with DATA_FLAG_NEED_COMPLETION stays
/// hidden until it is completed. A by-list call answers each item: param1 the items' infos (null
/// where one failed) and param2 their results, or param1 the results alone; a transactional one
/// does nothing when an item would fail.
/// </summary>
public class NexDataStoreServer : NexRanking2Server
{
    public const uint NET_ERR_DATASTORE_INVALID_ARGUMENT = 0x105002;
    public const uint NET_ERR_DATASTORE_PERMISSION_DENIED = 0x105003;
    public const uint NET_ERR_DATASTORE_NOT_FOUND = 0x105004;
    public const uint NET_ERR_DATASTORE_INVALID_PASSWORD = 0x10500C;
    private const ushort NO_SLOT = 0xFFFF;
    private const ushort ANY_DATA_TYPE = 0xFFFF;

    private class Rating
    {
        public long initialValue;
        public long totalValue;
        public uint count;
        public int min;
        public int max;
    }

    private class DataObject
    {
        public WiiUNexPlugin.WUNP_DATASTOREMETAINFO meta;
        public byte[] data;
        public bool suspended;
        public ulong accessPassword;
        public ulong updatePassword;
        public SortedDictionary<sbyte, Rating> ratings = new SortedDictionary<sbyte, Rating>();
    }

    private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };

    private SortedDictionary<ulong, DataObject> m_Objects = new SortedDictionary<ulong, DataObject>();
    private Dictionary<KeyValuePair<uint, ushort>, ulong> m_Slots = new Dictionary<KeyValuePair<uint, ushort>, ulong>();
    private Dictionary<WiiUNexPlugin.WUNP_ASYNCRESULT_NUM, uint> m_Settings = new Dictionary<WiiUNexPlugin.WUNP_ASYNCRESULT_NUM, uint>();
    private ulong m_LastDataId;

    public override NexAnswer Answer(NexRequest request)
    {
        object[] a = request.args;
        uint pid = request.principalId;
        switch (request.asyncNum)
        {
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTOBJECT:
                return NexAnswer.Of(Post(pid, (WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM)a[0], (byte[])a[1]));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA:
                return NexAnswer.Of(Post(pid, (WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM)a[0], new byte[0]));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_POSTMETA_DATALIST:
                return NexAnswer.Of(((List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>)a[0]).ConvertAll(p => Result(Post(pid, p, new byte[0]), 0)));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_COMPLETEPOSTOBJECT:
                List<ulong> posted = (List<ulong>)a[0];
                DataObject o;
                if (posted.Exists(id => !m_Objects.TryGetValue(id, out o) || !o.suspended || o.meta.ownerId != pid))
                {
                    return NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND);
                }
                posted.ForEach(id => m_Objects[id].suspended = false);
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UPDATEOBJECT:
                WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM update = (WiiUNexPlugin.WUNP_DATASTOREUPDATEPARAM)a[0];
                return Job(update.dataId, pid, update.updatePassword, true, d =>
                {
                    d.data = (byte[])a[1];
                    d.meta.size = (uint)d.data.Length;
                    d.meta.updatedTime = Date(DateTime.UtcNow);
                    return null;
                });
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETOBJECT:
                WiiUNexPlugin.WUNP_DATASTOREGETPARAM get = (WiiUNexPlugin.WUNP_DATASTOREGETPARAM)a[0];
                return Job(Id(get.dataId, get.persistenceTarget), pid, get.accessPassword, false, d =>
                {
                    d.meta.referredTime = Date(DateTime.UtcNow);
                    return d.data.Clone();
                });
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_TOUCHOBJECT:
                WiiUNexPlugin.WUNP_DATASTORETOUCHPARAM touch = (WiiUNexPlugin.WUNP_DATASTORETOUCHPARAM)a[0];
                return Job(touch.dataId, pid, touch.accessPassword, false, d =>
                {
                    d.meta.referredTime = Date(DateTime.UtcNow);
                    d.meta.expireTime = Date(DateTime.UtcNow.AddDays(d.meta.period));
                    return null;
                });
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA:
                return GetMeta(pid, (WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETMETA_DATALIST:
                List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM> metas = (List<WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM>)a[0];
                return ByList<WiiUNexPlugin.WUNP_DATASTOREMETAINFO>(metas.ConvertAll(m => Id(m.dataId, m.persistenceTarget)), metas.ConvertAll(m => GetMeta(pid, m)), true);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA:
                return ChangeMeta(pid, (WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_CHANGEMETA_DATALIST:
                List<WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM> changes = ((WiiUNexPlugin.WUNP_DATASTORECHANGEMETADATALIST)a[0]).dataStoreChangeMetaParams;
                return ByList<object>(changes.ConvertAll(c => c.dataId), changes.ConvertAll(c => ChangeMeta(pid, c)), false);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECT:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SEARCHOBJECTLIGHT:
                return Search(pid, (WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT:
                return Delete(pid, (WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_DELETEOBJECT_DATALIST:
                WiiUNexPlugin.WUNP_DATASTOREDELETEDATALIST deletes = (WiiUNexPlugin.WUNP_DATASTOREDELETEDATALIST)a[0];
                List<ulong> deleted = deletes.deleteParams.ConvertAll(d => d.dataId);
                uint refused = Refused(deletes.transactional, deletes.deleteParams.ConvertAll(d => Check(d.dataId, pid, d.updatePassword, true)));
                return refused != 0 ? NexAnswer.Error(refused) : ByList<object>(deleted, deletes.deleteParams.ConvertAll(d => Delete(pid, d)), false);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_PERPETUATEOBJECT:
                return Job((ulong)a[1], pid, 0, true, d =>
                {
                    Perpetuate(pid, (ushort)a[0], d.meta.dataId, (bool)a[2]);
                    return null;
                });
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_UNPERPETUATEOBJECT:
                ulong perpetuated;
                KeyValuePair<uint, ushort> slot = Slot(pid, (ushort)a[0]);
                if (!m_Slots.TryGetValue(slot, out perpetuated))
                {
                    return NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND);
                }
                m_Slots.Remove(slot);
                if ((bool)a[1])
                {
                    Remove(perpetuated);
                }
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO:
                return Persistence((uint)a[0] == 0 ? pid : (uint)a[0], (ushort)a[1]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPERSISTENCEINFO_DATALIST:
                uint owner = (uint)a[0] == 0 ? pid : (uint)a[0];
                List<NexAnswer> persistences = ((List<ushort>)a[1]).ConvertAll(s => Persistence(owner, s));
                return ByList<WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO>(persistences.ConvertAll(p => p.param1 == null ? 0UL : ((WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO)p.param1).dataId), persistences, true);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT:
                return Rate(pid, (WiiUNexPlugin.WUNP_DATASTORERATINGTARGET)a[0], (WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM)a[1]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECT_DATALIST:
                return RateByList(pid, (WiiUNexPlugin.WUNP_DATASTORERATEOBJECTDATALIST)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RATEOBJECTSWITHPOSTING:
                return RateWithPosting(pid, (List<WiiUNexPlugin.WUNP_DATASTORERATINGTARGET>)a[0], (List<WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM>)a[1], (List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM>)a[2], (bool)a[3]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING:
                WiiUNexPlugin.WUNP_DATASTORERATINGTARGET target = (WiiUNexPlugin.WUNP_DATASTORERATINGTARGET)a[0];
                return Job(target.dataId, pid, (ulong)a[1], false, d => d.ratings.ContainsKey(target.slot) ? (object)RatingInfo(d, target.slot) : NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRATING_DATALIST:
                List<ulong> ids = (List<ulong>)a[0];
                return ByList<List<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>>(ids, ids.ConvertAll(id => Job(id, pid, 0, false, d => new List<sbyte>(d.ratings.Keys).ConvertAll(s => RatingInfo(d, s)))), true);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING:
                target = (WiiUNexPlugin.WUNP_DATASTORERATINGTARGET)a[0];
                return Job(target.dataId, pid, (ulong)a[1], true, d => d.ratings.ContainsKey(target.slot) ? ResetRating(d.ratings[target.slot]) : NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND));
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_RESETRATING_DATALIST:
                ids = (List<ulong>)a[0];
                refused = Refused((bool)a[1], ids.ConvertAll(id => Check(id, pid, 0, true)));
                return refused != 0 ? NexAnswer.Error(refused) : ByList<object>(ids, ids.ConvertAll(id => Job(id, pid, 0, true, d =>
                {
                    foreach (Rating rating in d.ratings.Values)
                    {
                        ResetRating(rating);
                    }
                    return null;
                })), false);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO:
                return Passwords(pid, (ulong)a[0]);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETPASSWORDINFO_DATALIST:
                ids = (List<ulong>)a[0];
                return ByList<WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO>(ids, ids.ConvertAll(id => Passwords(pid, id)), true);
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPTHREADPRIORITY:
                m_Settings[WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY] = (uint)a[0];
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETRELAYBUFFERSIZE:
                m_Settings[WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE] = (uint)a[0];
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETHTTPBUFFERSIZE:
                m_Settings[WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE] = (uint)a[0];
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_SETDATATRANSFERTIMEOUT:
                m_Settings[request.asyncNum] = (uint)a[0];
                return new NexAnswer();
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPTHREADPRIORITY:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETRELAYBUFFERSIZE:
            case WiiUNexPlugin.WUNP_ASYNCRESULT_NUM.WUNP_ASYNCRESULT_NUM_GETHTTPBUFFERSIZE:
                uint setting;
                return m_Settings.TryGetValue(request.asyncNum, out setting) ? NexAnswer.Of(setting) : NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND);
        }
        return base.Answer(request);
    }

    private static T Copy<T>(T value)
    {
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, s_Json), s_Json);
    }

    private static WiiUNexPlugin.WUNP_DATETIME Date(DateTime t)
    {
        return new WiiUNexPlugin.WUNP_DATETIME((short)t.Year, (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second);
    }

    private static ulong Password(ulong dataId, uint owner, ulong kind)
    {
        return (dataId * 0x9E3779B97F4A7C15UL) ^ ((ulong)owner << 24) ^ (kind << 60) | 1UL;
    }

    private static KeyValuePair<uint, ushort> Slot(uint owner, ushort slotId)
    {
        return new KeyValuePair<uint, ushort>(owner, slotId);
    }

    private static WiiUNexPlugin.WUNP_DATASTORERESULT Result(ulong dataId, uint netErrCode)
    {
        WiiUNexPlugin.WUNP_DATASTORERESULT result = new WiiUNexPlugin.WUNP_DATASTORERESULT();
        result.dataId = dataId;
        result.netErrCode = netErrCode;
        return result;
    }

    private static NexAnswer ByList<T>(List<ulong> ids, List<NexAnswer> answers, bool infos)
    {
        List<WiiUNexPlugin.WUNP_DATASTORERESULT> results = new List<WiiUNexPlugin.WUNP_DATASTORERESULT>();
        List<T> found = new List<T>();
        for (int i = 0; i < answers.Count; ++i)
        {
            results.Add(Result(ids[i], answers[i].netErrCode));
            found.Add(answers[i].param1 is T ? (T)answers[i].param1 : default(T));
        }
        return infos ? NexAnswer.Of(found, results) : NexAnswer.Of(results);
    }

    private static uint Refused(bool transactional, List<uint> errors)
    {
        return transactional ? errors.Find(e => e != 0) : 0;
    }

    // The object's data id, or the one kept in the target's persistence slot when none is given.
    private ulong Id(ulong dataId, WiiUNexPlugin.WUNP_DATASTOREPERSISTENCETARGET target)
    {
        ulong perpetuated;
        return dataId == 0 && m_Slots.TryGetValue(Slot(target.ownerId, target.persistenceSlotId), out perpetuated) ? perpetuated : dataId;
    }

    private uint Check(ulong dataId, uint pid, ulong password, bool write)
    {
        DataObject o;
        if (!m_Objects.TryGetValue(dataId, out o) || o.suspended)
        {
            return NET_ERR_DATASTORE_NOT_FOUND;
        }
        WiiUNexPlugin.WUNP_DATASTOREPERMISSION permission = write ? o.meta.updatePermission : o.meta.accessPermission;
        if (o.meta.ownerId == pid || permission.permission == WiiUNexPlugin.Permission.PERMISSION_PUBLIC
            || (permission.recipientIds != null && permission.recipientIds.Contains(pid)) || password == (write ? o.updatePassword : o.accessPassword))
        {
            return 0;
        }
        return password != 0 ? NET_ERR_DATASTORE_INVALID_PASSWORD : NET_ERR_DATASTORE_PERMISSION_DENIED;
    }

    // Runs the job on the object when the check lets it; the job answers its value, or an answer.
    private NexAnswer Job(ulong dataId, uint pid, ulong password, bool write, Func<DataObject, object> job)
    {
        uint error = Check(dataId, pid, password, write);
        if (error != 0)
        {
            return NexAnswer.Error(error);
        }
        object value = job(m_Objects[dataId]);
        return value as NexAnswer ?? NexAnswer.Of(value);
    }

    private ulong Post(uint owner, WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM param, byte[] data)
    {
        DataObject o = new DataObject();
        ulong dataId = ++m_LastDataId;
        DateTime now = DateTime.UtcNow;
        o.meta = new WiiUNexPlugin.WUNP_DATASTOREMETAINFO();
        o.meta.dataId = dataId;
        o.meta.ownerId = owner;
        o.meta.size = (uint)data.Length;
        o.meta.name = param.name;
        o.meta.dataType = param.dataType;
        o.meta.period = param.period;
        o.meta.accessPermission = Copy(param.accessPermission);
        o.meta.updatePermission = Copy(param.updatePermission);
        o.meta.tags = param.tags == null ? new List<string>() : new List<string>(param.tags);
        o.meta.createdTime = o.meta.updatedTime = o.meta.referredTime = Date(now);
        o.meta.expireTime = Date(now.AddDays(param.period));
        o.data = data;
        o.suspended = (param.dataFlag & WiiUNexPlugin.DataFlag.DATA_FLAG_NEED_COMPLETION) != 0;
        o.accessPassword = Password(dataId, owner, 1);
        o.updatePassword = Password(dataId, owner, 2);
        foreach (WiiUNexPlugin.WUNP_DATASTORERATINGINIT init in param.ratingInits ?? new List<WiiUNexPlugin.WUNP_DATASTORERATINGINIT>())
        {
            o.ratings[init.key] = new Rating { initialValue = init.initialValue, totalValue = init.initialValue, min = init.min, max = init.max };
        }
        m_Objects[dataId] = o;
        if (param.persistence.slotId != NO_SLOT)
        {
            Perpetuate(owner, param.persistence.slotId, dataId, param.persistence.deleteLastObj);
        }
        return dataId;
    }

    private void Perpetuate(uint owner, ushort slotId, ulong dataId, bool deleteLast)
    {
        ulong last;
        if (m_Slots.TryGetValue(Slot(owner, slotId), out last) && last != dataId && deleteLast)
        {
            Remove(last);
        }
        m_Slots[Slot(owner, slotId)] = dataId;
    }

    private void Remove(ulong dataId)
    {
        m_Objects.Remove(dataId);
        foreach (KeyValuePair<uint, ushort> slot in new List<KeyValuePair<uint, ushort>>(m_Slots.Keys))
        {
            if (m_Slots[slot] == dataId)
            {
                m_Slots.Remove(slot);
            }
        }
    }

    private NexAnswer Delete(uint pid, WiiUNexPlugin.WUNP_DATASTOREDELETEPARAM param)
    {
        return Job(param.dataId, pid, param.updatePassword, true, d =>
        {
            Remove(d.meta.dataId);
            return null;
        });
    }

    private NexAnswer GetMeta(uint pid, WiiUNexPlugin.WUNP_DATASTOREGETMETAPARAM param)
    {
        return Job(Id(param.dataId, param.persistenceTarget), pid, param.accessPassword, false, d => Copy(d.meta));
    }

    private NexAnswer ChangeMeta(uint pid, WiiUNexPlugin.WUNP_DATASTORECHANGEMETAPARAM param)
    {
        return Job(param.dataId, pid, param.updatePassword, true, d =>
        {
            WiiUNexPlugin.ModificationFlag flag = param.modificationFlag;
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_NAME) != 0)
            {
                d.meta.name = param.name;
            }
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_ACCESS_PERMISSION) != 0)
            {
                d.meta.accessPermission = Copy(param.accessPermission);
            }
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_UPDATE_PERMISSION) != 0)
            {
                d.meta.updatePermission = Copy(param.updatePermission);
            }
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_PERIOD) != 0)
            {
                d.meta.period = param.period;
                d.meta.expireTime = Date(DateTime.UtcNow.AddDays(param.period));
            }
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_TAGS) != 0)
            {
                d.meta.tags = param.tags == null ? new List<string>() : new List<string>(param.tags);
            }
            if ((flag & WiiUNexPlugin.ModificationFlag.MODIFICATION_FLAG_DATA_TYPE) != 0)
            {
                d.meta.dataType = param.dataType;
            }
            d.meta.updatedTime = Date(DateTime.UtcNow);
            return null;
        });
    }

    // The readable objects of the owners asked (any when none) with the data type (0xFFFF: any)
    // and every tag asked, in data id order; the range asked of them, and their count if asked.
    private NexAnswer Search(uint pid, WiiUNexPlugin.WUNP_DATASTORESEARCHPARAM param)
    {
        List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO> found = new List<WiiUNexPlugin.WUNP_DATASTOREMETAINFO>();
        foreach (DataObject o in m_Objects.Values)
        {
            if (Check(o.meta.dataId, pid, 0, false) == 0
                && (param.ownerIds == null || param.ownerIds.Count == 0 || param.ownerIds.Contains(o.meta.ownerId))
                && (param.dataType == ANY_DATA_TYPE || param.dataType == o.meta.dataType)
                && (param.tags == null || param.tags.TrueForAll(o.meta.tags.Contains)))
            {
                found.Add(Copy(o.meta));
            }
        }
        WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT result = new WiiUNexPlugin.WUNP_DATASTORESEARCHRESULT();
        int offset = param.resultRange.offset == uint.MaxValue ? 0 : (int)Math.Min(param.resultRange.offset, (uint)found.Count);
        result.dataStoreMetaInfos = found.GetRange(offset, (int)Math.Min(param.resultRange.size, (uint)(found.Count - offset)));
        result.totalCount = param.totalCountEnabled ? (uint)found.Count : 0;
        return NexAnswer.Of(result);
    }

    private NexAnswer Persistence(uint owner, ushort slotId)
    {
        ulong dataId;
        if (!m_Slots.TryGetValue(Slot(owner, slotId), out dataId))
        {
            return NexAnswer.Error(NET_ERR_DATASTORE_NOT_FOUND);
        }
        WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO info = new WiiUNexPlugin.WUNP_DATASTOREPERSISTENCEINFO();
        info.ownerId = owner;
        info.persistenceSlotId = slotId;
        info.dataId = dataId;
        return NexAnswer.Of(info);
    }

    private NexAnswer Passwords(uint pid, ulong dataId)
    {
        return Job(dataId, pid, 0, false, d =>
        {
            if (d.meta.ownerId != pid)
            {
                return NexAnswer.Error(NET_ERR_DATASTORE_PERMISSION_DENIED);
            }
            WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO info = new WiiUNexPlugin.WUNP_DATASTOREPASSWORDINFO();
            info.dataId = dataId;
            info.accessPassword = d.accessPassword;
            info.updatePassword = d.updatePassword;
            return info;
        });
    }

    private static WiiUNexPlugin.WUNP_DATASTORERATINGINFO RatingInfo(DataObject o, sbyte slot)
    {
        Rating rating = o.ratings[slot];
        WiiUNexPlugin.WUNP_DATASTORERATINGINFO info = new WiiUNexPlugin.WUNP_DATASTORERATINGINFO();
        info.slot = slot;
        info.totalValue = rating.totalValue;
        info.count = rating.count;
        info.initialValue = rating.initialValue;
        return info;
    }

    private static object ResetRating(Rating rating)
    {
        rating.totalValue = rating.initialValue;
        rating.count = 0;
        return null;
    }

    // Adds the value to the slot's rating (a slot no post set up starts at 0, without bounds).
    private NexAnswer Rate(uint pid, WiiUNexPlugin.WUNP_DATASTORERATINGTARGET target, WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM param)
    {
        return Job(target.dataId, pid, param.accessPassword, false, d =>
        {
            Rating rating;
            if (!d.ratings.TryGetValue(target.slot, out rating))
            {
                rating = d.ratings[target.slot] = new Rating();
            }
            if (rating.min < rating.max && (param.rateValue < rating.min || param.rateValue > rating.max))
            {
                return NexAnswer.Error(NET_ERR_DATASTORE_INVALID_ARGUMENT);
            }
            rating.totalValue += param.rateValue;
            rating.count++;
            return RatingInfo(d, target.slot);
        });
    }

    private NexAnswer RateByList(uint pid, WiiUNexPlugin.WUNP_DATASTORERATEOBJECTDATALIST rates)
    {
        List<int> items = Enumerable.Range(0, rates.targets.Count).ToList();
        uint refused = Refused(rates.transactional, items.ConvertAll(i => Check(rates.targets[i].dataId, pid, rates.rateParams[i].accessPassword, false)));
        return refused != 0 ? NexAnswer.Error(refused) : ByList<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>(items.ConvertAll(i => rates.targets[i].dataId), items.ConvertAll(i => Rate(pid, rates.targets[i], rates.rateParams[i])), true);
    }

    // Rates each target; a target whose object is missing is first posted (meta only) with its post param.
    private NexAnswer RateWithPosting(uint pid, List<WiiUNexPlugin.WUNP_DATASTORERATINGTARGET> targets, List<WiiUNexPlugin.WUNP_DATASTORERATEOBJECTPARAM> rateParams, List<WiiUNexPlugin.WUNP_DATASTOREPOSTPARAM> postParams, bool useOneParam)
    {
        List<ulong> ids = new List<ulong>();
        List<NexAnswer> answers = new List<NexAnswer>();
        for (int i = 0; i < targets.Count; ++i)
        {
            WiiUNexPlugin.WUNP_DATASTORERATINGTARGET target = targets[i];
            if (!m_Objects.ContainsKey(target.dataId))
            {
                target.dataId = Post(pid, postParams[useOneParam ? 0 : i], new byte[0]);
            }
            ids.Add(target.dataId);
            answers.Add(Rate(pid, target, rateParams[useOneParam ? 0 : i]));
        }
        return ByList<WiiUNexPlugin.WUNP_DATASTORERATINGINFO>(ids, answers, true);
    }
}
