/*
 * Wraps the native AccountSystemPlugin library in static methods that call into it only when
 * Platform.GetPlatform() reports WIIU. On other platforms each method returns a fixed fallback,
 * such as false, true, null, -1, an empty string or an empty array. Calls with a ref errorCode
 * start it at zero and treat any nonzero value afterwards as failure. They pass that value to
 * Utils.ViewError for foreground operations, or to Utils.ViewBackgroundError for friend-list,
 * presence-language and play-record calls. ConnectAsync starts a connection whose result is then
 * read with GetConnectAsyncResult. The alias on this line lets other code refer to the class as
 * WiiUAccountSystemPlugin.
 */
global using WiiUAccountSystemPlugin = WiiUPlugins.AccountSystemBridge;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

namespace WiiUPlugins
{
    public class AccountSystemBridge
    {
        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_Init();

        [DllImport("AccountSystemPlugin")]
        static extern void AccountSystem_Finalize();

        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_GetCurrentAccountSlotNumber();

        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_GetNumberOfAccounts();

        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_IsNetworkAccount(int slotNo);

        [DllImport("AccountSystemPlugin")]
        static extern uint AccountSystem_GetPrincipalId(int slotNo, ref uint errorCode);

        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_GetUtcOffsetHours(int slotNo);

        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_QuitApplication();        
        
        [DllImport("AccountSystemPlugin")]
        static extern string AccountSystem_GetIndependentServerToken(string clientID, ref uint errorCode);
        
        [DllImport("AccountSystemPlugin")]
        static extern int AccountSystem_GetFriendListIDs(int[] idArray, int arraySize, ref uint errorCode);
        
        /// <summary>
        /// CharSet.Unicode marshals the StringBuilder as UTF-16, and GetMiiName passes the
        /// builder's capacity, a character count, as bufSize.
        /// </summary>
        [DllImport("AccountSystemPlugin", CharSet = CharSet.Unicode)]
        static extern bool AccountSystem_GetMiiName(StringBuilder b, int bufSize, int slotNo, ref uint errorCode);
        
        [DllImport("AccountSystemPlugin")]
        static extern byte AccountSystem_GetFriendPresenceLanguageCode(ref uint errorCode);

        /// <summary>
        /// The two name buffers are built by the managed AddRecentPlayRecords as UTF-16 big-endian
        /// text, so each character takes two bytes.
        /// </summary>
        [DllImport("AccountSystemPlugin")]
        static extern bool AccountSystem_AddRecentPlayRecords(
            int numRecords, 
            byte[] myName, /* MyName: a byte array of 17 characters, BigEndian, MAX name size is 16, with null terminator */
            byte[] opponentNames, /*opponentNames: a byte array of 17 * numRecords characters, with null terminator for all used slots of each names */
            byte[] opponentLanguageCodes,
            uint[] principalIds, 
            ref uint errorCode);

        /// <summary>
        /// ConnectAsync calls this first; GetConnectAsyncResult below then reads the outcome and
        /// keeps the return value as isCompleted.
        /// </summary>
        [DllImport("AccountSystemPlugin")]
        static extern bool AccountSystem_ConnectAsync(ref uint errorCode);

        [DllImport("AccountSystemPlugin")]
        static extern bool AccountSystem_GetConnectAsyncResult(ref uint errorCode);

        /// <summary>
        /// Scratch buffer reused by every GetMiiName call, which clears it first; its
        /// 1024-character capacity is the size passed to the native side.
        /// </summary>
        static StringBuilder s_stringBuilder = new StringBuilder(1024);

        #region Impl
        /// <summary>
        /// Returns true only on WIIU and only when the native initializer returns exactly 1. Any
        /// other result is logged as an error and yields false, as does every other platform.
        /// </summary>
        public static bool Init()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                if (AccountSystem_Init() != 1)
                {
                    Debug.LogError("Could not initialize account system");
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        public static void Finalize_Lib() //!!Extremely important, otherwise Very, very Bad Thinggs Happen(tm)
        {
            Debug.Log("Finalizing AccountSystem");
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                AccountSystem_Finalize();
            }
            Debug.Log("AccountSystem Finalized");
        }

        /// <summary>
        /// On other platforms this reports success so callers can carry on. On WIIU a nonzero
        /// errorCode is shown, but the native return value is still passed back unchanged.
        /// </summary>
        public static bool ConnectAsync()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                uint errorCode = 0;
                bool b = AccountSystem_ConnectAsync(ref errorCode);
                if (errorCode != 0)
                {
                    Utils.ViewError(errorCode);                    
                }
                return b;
            }
            return true;
        }

        /// <summary>
        /// The caller's errorCode goes straight to the native call, so the caller can read it
        /// afterwards as well as having it shown. Other platforms report true at once.
        /// </summary>
        public static bool GetConnectAsyncResult(ref uint errorCode)
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                bool isCompleted = AccountSystem_GetConnectAsyncResult(ref errorCode);
                if (errorCode != 0)
                {
                    Utils.ViewError(errorCode); 
                    return isCompleted;
                }
                return isCompleted;
            }
            return true;
        }


        /// <summary>
        /// Copies the first size entries of a fixed 100-slot buffer into an array of exactly that
        /// length. For example, a native result of 3 yields idArray[0], idArray[1] and idArray[2].
        /// On error the code is shown in the background and an empty array is returned.
        /// </summary>
        public static int[] GetFriendListIDs()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                /* max 100 friends */
                int[] idArray = new int[100]; 
                uint errorCode = 0;
                int size = AccountSystem_GetFriendListIDs(idArray, idArray.Length, ref errorCode);

                if(errorCode != 0)
                {
                    Utils.ViewBackgroundError(errorCode);
                    return new int[0];
                }

                int[] friendIds = new int[size]; 

                for (int i = 0; i < size; i++)
                {
                    friendIds[i] = idArray[i];
                }
                return friendIds;            
            }
            return new int[0];
        }

        /// <summary>
        /// languageCode is zeroed first so it always holds a value on return. A true result on
        /// other platforms means only that no error occurred, not that a code was read.
        /// </summary>
        public static bool GetFriendPresenceLanguageCode(out byte languageCode)
        {
            languageCode = 0;
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                uint errorCode = 0;
                languageCode = AccountSystem_GetFriendPresenceLanguageCode(ref errorCode);
                if(errorCode != 0)
                {
                    Utils.ViewBackgroundError(errorCode);
                    return false;
                }


            }
            return true;
        }

        /// <summary>
        /// Each name is cut to 16 characters, given a terminating NUL and encoded as UTF-16
        /// big-endian into a 34-byte slot. For example, "Ann" becomes "Ann\0", which is 8 bytes,
        /// and the other 26 bytes of the slot stay zero.
        /// </summary>
        public static bool AddRecentPlayRecords(string myName, List<string> opponentNames, List<byte> opponentLanguageCodes, List<uint> principalIds)
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                uint errorCode = 0;
                if(myName.Length > 16)
                {
                    myName = myName.Substring(0, 16);
                    Debug.LogWarning("Truncating too long name in AddRecentPlayRecords:" + myName);
                }
                // The NUL is appended after truncation, so a 16-character name becomes exactly 17
                // characters, which is 34 bytes.
                myName += '\0';
                byte[] myNameBuffer = new byte[17*2]; // 2 bytes per character
                System.Text.Encoding.BigEndianUnicode.GetBytes(myName, 0, myName.Length, myNameBuffer, 0);
                // One 34-byte slot per opponent, with opponent i starting at byte i * 34, so
                // opponent 2 starts at 68. A new array is zero-filled, so bytes after each
                // terminator stay zero.
                byte[] opponentNamesBuffer = new byte[opponentNames.Count * 34];
                
                for(int i = 0; i < opponentNames.Count; ++i)
                {
                    string name = opponentNames[i];
                    if (name.Length > 16)
                    {
                        name = name.Substring(0, 16);
                        Debug.LogWarning("Truncating too long name in AddRecentPlayRecords:" + name);
                    }
                    name += '\0';

                    // Mathf.Min(17, ...) caps the encoded length at 17 characters, which after
                    // truncation plus the NUL the name never exceeds.
                    System.Text.Encoding.BigEndianUnicode.GetBytes(name, 0, Mathf.Min(17, name.Length) , opponentNamesBuffer, i * 34);                    
                }

                // The record count sent is opponentNames.Count. The language codes and principal
                // ids are sent as arrays of whatever length the caller's lists have.
                bool didsucceed = AccountSystem_AddRecentPlayRecords(opponentNames.Count, myNameBuffer, opponentNamesBuffer, opponentLanguageCodes.ToArray(), principalIds.ToArray(), ref errorCode);
                if (errorCode != 0)
                {
                    Utils.ViewBackgroundError(errorCode);
                    return false;
                }
                return didsucceed;
            }
            return true; 
        }

        /// <summary>
        /// Returns null both on a native error and on other platforms, so callers must check for
        /// null before using the token.
        /// </summary>
        public static string GetIndependentServerToken(string clientID)
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                uint errorCode = 0;
                string s = AccountSystem_GetIndependentServerToken(clientID, ref errorCode);
                if (errorCode != 0)
                {
                    Utils.ViewError(errorCode);
                    return null;
                }

                return s;
            }
            return null;
        }

        /// <summary>
        /// True only when the native quit call returns 1; other platforms log a message and return
        /// false.
        /// </summary>
        public static bool QuitApplication()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                return AccountSystem_QuitApplication() == 1;
            }
            else
            {
                Debug.Log("Can't quit application in non-Wiiu runtime through AccountSystem");
            }
            return false;
        }

        /// <summary>
        /// Asks whether the account in the current slot is a network account; any positive native
        /// result counts as yes.
        /// </summary>
        public static bool IsCurrentAccountNetworked()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                int num = AccountSystem_GetNumberOfAccounts();
                int currSlot = AccountSystem_GetCurrentAccountSlotNumber();

                return AccountSystem_IsNetworkAccount(currSlot) > 0;
            }
            return false;
            
        }

        /// <summary>
        /// Formats the current slot's principal id as a decimal string by concatenating it with an
        /// empty string. Other platforms get an empty string.
        /// </summary>
        public static string GetAccountID()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                int currSlot = AccountSystem_GetCurrentAccountSlotNumber();

                uint errorCode = 0;
                uint id = AccountSystem_GetPrincipalId(currSlot, ref errorCode);
                if(errorCode != 0)
                {
                    Utils.ViewError(errorCode);
                }
                return string.Empty + id;
            }
            return string.Empty;
        }

        /// <summary>
        /// A negative slot, including the default -1, means the current account's slot. A native
        /// error or failed read returns null, while other platforms return an empty string, so
        /// callers can tell the two cases apart.
        /// </summary>
        public static string GetMiiName(int slot = -1)
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                int currSlot = slot < 0 ? AccountSystem_GetCurrentAccountSlotNumber() : slot;
                
                uint errorCode = 0;
                // Clears the shared builder so that text from an earlier call cannot carry into
                // this result.
                s_stringBuilder.Length = 0;
                bool success = AccountSystem_GetMiiName(s_stringBuilder, s_stringBuilder.Capacity, currSlot, ref errorCode);
                if(errorCode != 0)
                {
                    Utils.ViewError(errorCode);
                    return null;
                }

                if (!success)
                {
                    return null;
                }

                return s_stringBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Discards Init's result, so callers of this alias cannot see whether initialization
        /// succeeded.
        /// </summary>
        public static void InitializeLibrary()
        {
            Init();
        }

        public static void UpdatePlugin()
        {
        }

        public static void FinalizeLibrary()
        {
            Finalize_Lib();
        }

        /// <summary>
        /// Returns -1 on other platforms, the same value GetMiiName takes to mean the current slot.
        /// </summary>
        public static int GetCurrentAccountSlotNumber()
        {
            return Platform.GetPlatform() == Platform.PlatformTypes.WIIU ? AccountSystem_GetCurrentAccountSlotNumber() : -1;
        }

        /// <summary>
        /// Leaves name unchanged when the native read fails.
        /// </summary>
        public static void GetMiiName(ref string name, int slot)
        {
            // A null from a failed or erroring read falls back to the existing name. On other
            // platforms the empty string returned by GetMiiName replaces it.
            name = GetMiiName(slot) ?? name;
        }

        /// <summary>
        /// Leaves principalId unchanged off the console; on a native error the error is shown.
        /// </summary>
        public static void GetPrincipalId(ref int principalId, int slot)
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                uint errorCode = 0;
                // The unsigned id is cast to int without a check, so ids above int.MaxValue come
                // out negative. The value is assigned even when an error code is reported.
                principalId = (int)AccountSystem_GetPrincipalId(slot, ref errorCode);
                if (errorCode != 0)
                {
                    Utils.ViewError(errorCode);
                }
            }
        }
        #endregion
    }

}
