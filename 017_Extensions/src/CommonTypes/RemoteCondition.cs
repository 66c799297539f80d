/*
 * Serializable record combining a WorkTime schedule with a remote domain name.
 */
using System;

namespace Extensions.CommonTypes;

[Serializable]
public record RemoteCondition(WorkTime WorkTime, string RemoteDomainName);
