using UnityEngine;

/// <summary>
/// 用于和服务器沟通的基本信息
/// Basic information for communication with the server
/// </summary>
public class initClient
{
    /// <summary>
    /// All string fields stay null until their setters run. A null GetZipEncryptCode makes Load2
    /// and Save2 give up without reading or writing.
    /// </summary>
    private string UUID;
    private string uploadURL;
    private string downloadURL;
    private string zipEncryptCode;
    private string serverVersion;
    private string maintenanceStatus;
    private static initClient instance;

    public string GetClientLanguage()
    {
        SystemLanguage lang = Application.systemLanguage;

        //如果是中文
        if (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified || lang == SystemLanguage.ChineseTraditional)
        {				
            return "zh";
        }
        else
        {
            //默認英文
            return "en";
        }
    }

    /// <summary>
    /// 获取压缩文件下载子路径，取决于语言设定
    /// Get the compressed file download sub-path, depending on the language setting
    /// </summary>
    /// <returns></returns>
    public string GetDownloadfileSuburl()
    {
        // Returns the same value for every language.
        return "1/";
    }

    /// <summary>
    /// 服务器地图压缩包名称
    /// Server map package name
    /// </summary>
    /// <returns></returns>
    public string GetZipfileSubname()
    {
        return "1";
    }

    /// <summary>
    /// 游戏代码
    /// Game code
    /// </summary>
    /// <returns></returns>
    public string GetGameID()
    {
        // ItemPurchaseDispatcher compares the server's game ID against this string with exact
        // equality.
        return "1";
    }

    /// <summary>
    /// 设备数量限制
    /// Maximum number of conected devices 
    /// </summary>
    /// <returns></returns>
    public int GetDeviceLimit()
    {
        return 3;
    }

    /// <summary>
    /// 客户端平台
    /// Client platform
    /// </summary>
    /// <returns></returns>
    public int GetClientPlatform()
    {
        return 0;
    }

    public string GetMaintenanceStatus()
    {
        return maintenanceStatus;
    }

    public void SetMaintenanceStatus(string maintenanceStatus)
    {
        this.maintenanceStatus = maintenanceStatus;
    }

    public string GetServerVersion()
    {
        return serverVersion;
    }

    public void SetServerVersion(string serverVersion)
    {
        this.serverVersion = serverVersion;
    }

    public string GetZipEncryptCode()
    {
        return zipEncryptCode;
    }

    public void SetZipEncryptCode(string zipEncryptCode)
    {
        this.zipEncryptCode = zipEncryptCode;
    }

    public string GetUploadURL()
    {
        return uploadURL;
    }

    public void SetUploadURL(string uploadURL)
    {
        this.uploadURL = uploadURL;
    }

    public string GetDownloadURL()
    {
        return downloadURL;
    }

    public void SetDownloadURL(string downloadURL)
    {
        this.downloadURL = downloadURL;
    }

    public string GetUUID()
    {
        return UUID;
    }

    public void SetUUID(string UUID)
    {
        this.UUID = UUID;
    }

    /// <summary>
    /// Created on the first call and never replaced, so values set once persist for the whole
    /// process.
    /// </summary>
    public static initClient GetInstance()
    {
        if (instance == null)
        {
            instance = new initClient();
        }
        return instance;
    }

}
