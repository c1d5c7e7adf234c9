/*
 * Declares shared enums and byte constants for authentication, cloud regions, disconnect reasons,
 * event caching, connection state and encryption, all used as plain values.
 */
using System;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using Debug = UnityEngine.Debug;
using ExitGames.Client.Photon;

public enum CustomAuthenticationType : byte {
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    Oculus = 3,
    PlayStation = 4,
    Xbox = 5,
    /// <summary>
    /// None takes byte.MaxValue, 255, which keeps it clear of the low numbers given to the other
    /// types.
    /// </summary>
    None = byte.MaxValue
}

[Flags]
public enum CloudRegionFlag {
    eu = 1,
    us = 2,
    asia = 4,
    jp = 8,
    au = 16,
    usw = 32,
    sa = 64,
    cae = 128,
    kr = 256,
    @in = 512,
    ru = 1024
}
/// <summary>
/// Codes are explicit: none holds 4 and au starts at 5, and these numbers do not match the
/// CloudRegionFlag bits.
/// </summary>
public enum CloudRegionCode {
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 5,
    usw = 6,
    sa = 7,
    cae = 8,
    kr = 9,
    @in = 10,
    ru = 11,
    none = 4
}
public enum DisconnectCause {
    DisconnectByServerUserLimit = 1042,
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    InvalidAuthentication = 0x7FFF,
    MaxCcuReached = 0x7FF5,
    InvalidRegion = 0x7FF4,
    SecurityExceptionOnConnect = 1022,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039,
    AuthenticationTicketExpired = 0x7FF1
}

public enum CharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,
}

public enum AuthModeOption
{
    Auth = 0,
    AuthOnce = 1,
    AuthOnceWss = 2
}

public enum EventCaching : byte
{
    DoNotCache = 0,
    /// <summary>
    /// Members marked Obsolete still compile but give a warning wherever they are used.
    /// </summary>
    [Obsolete]
    MergeCache = 1,
    [Obsolete]
    ReplaceCache = 2,
    [Obsolete]
    RemoveCache = 3,
    AddToRoomCache = 4,
    AddToRoomCacheGlobal = 5,
    RemoveFromRoomCache = 6,
    RemoveFromRoomCacheForActorsLeft = 7,

    /// <summary>
    /// The slice values start at 10, leaving 8 and 9 unused.
    /// </summary>
    SliceIncreaseIndex = 10,
    SliceSetIndex = 11,
    SlicePurgeIndex = 12,
    SlicePurgeUpToIndex = 13
}

public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum ConnectionState : int {
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4
}

public enum EncryptionMode
{
    /// <summary>
    /// PayloadEncryption takes the implicit value 0.
    /// </summary>
    PayloadEncryption,
    DatagramEncryption = 10,
}
