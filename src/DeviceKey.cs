using System;

/// <summary>
/// 设备证验证码
/// Device cretificate
/// </summary>
[Serializable]
public class DeviceKey
{
    public string deviceID = string.Empty;
    /// <summary>
    /// Stays false until something sets it, so a new instance counts as unverified.
    /// </summary>
    public bool verification = false;
}
