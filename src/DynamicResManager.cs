/*
 * Downloads and unpacks the plot and language resources listed in a JSON update descriptor, and
 * drives a progress bar and tip text while it works. BeginUpdateDB builds one DynamicRes per entry
 * and either starts the downloads or goes straight to extraction on a background thread. Update
 * then polls every frame, moving through the numeric state: download progress, then extraction
 * progress, then a one-time completion that saves the config DB's MD5 in PlayerPrefs and invokes
 * the caller's callback. A failed download shows a popup whose only button quits the app.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Ixvovik;
using System.Threading;

public class DynamicResManager : MonoBehaviour 
{
	/// <summary>
	/// Cached MD5 of the system DB file. It is reset to null once extraction finishes, so the next
	/// read hashes the updated file.
	/// </summary>
	private static string confDbChecksum;

	public Text tipText;
	public Text progressText;
	public ProgressBar progressBar;

	public GameObject _downLoadRoot;

	//Data
	//path,DynamicRes
	private Dictionary<string,DynamicRes> downloads = new Dictionary<string, DynamicRes>();
	/// <summary>
	/// Holds every entry from both sections, while downloads holds only those whose IsNew is true.
	/// A key that appears twice across plot and lang makes Dictionary.Add throw ArgumentException.
	/// </summary>
	private Dictionary<string, DynamicRes> resAll = new Dictionary<string, DynamicRes>();
	/// <summary>
	/// Update handles 0 idle, 1 downloading, 2 extracting, 3 completion (runs once), 4 finished (no
	/// branch matches) and 10 failure.
	/// </summary>
	private int state = 0;

    static string KEY_CONF_DB_CHECKSUM = "checksum.conf.db";
    /// <summary>
    /// Starts true and changes only when a stored checksum exists, so it stays true on a first run.
    /// </summary>
    static bool needUpdateConfDb = true;

	public int State { get { return state; } }
	/// <summary>
	/// 0 初始化之前 1下载中 2解压中 3正常 10 失败
	/// </summary>
	public delegate void Function_none();
	Function_none _onDownOK;

    private static string getConfigDBChecksum(){
        if(confDbChecksum == null){
            string configPath = DBManager.Instance.GetSystemDBPath();
            confDbChecksum = Ixvovik.FileUtil.GetMD5(configPath);
            Debug.Log("Config DB checksum:" + confDbChecksum);
        }
        return confDbChecksum;
    }

    public static bool NeedUpdateConfigDB(){
        return needUpdateConfDb;
    }


    void Awake()
    {
        progressBar.SetInitProgress(0);
    }

	bool isLoading = false;

	//Code
	//开始更新数据库（dynamic_conf.db，dynamic_lang.db）
	public void BeginUpdateDB(JsonData data,Function_none onDone)
	{
		//data是更新组中的dynamic数据
		
		_downLoadRoot.SetActive(true);
		isLoading = true;
		HudManager.Instance.PopWaitView();
		
		//cdn Url
		string cdn = (string)data["cdn"];
		
		//设置Plot文件信息
		JsonData i = data["plot"]["data"];
		string ver = (string)data["plot"]["ver"];
		foreach (string k in i.Keys)
		{
			string[] s = ((string)i[k]).Split(',');

			DynamicRes res = new DynamicPlotRes(ver, k, s[0], System.Convert.ToDouble(s[1]));
			
			if (res.IsNew())
			{
				downloads.Add(k, res);

				//清除信息数据库的校验标记
				PlayerPrefs.DeleteKey(KEY_CONF_DB_CHECKSUM);
			}
			resAll.Add(k, res);
		}
		
		//设置语言信息
		i = data["lang"]["data"];
		ver = (string)data["lang"]["ver"];
		foreach (string k in i.Keys)
		{
			string[] s = ((string)i[k]).Split(',');

			DynamicRes res = new DynamicLangRes(ver, k, s[0], System.Convert.ToDouble(s[1]));

			if (res.IsNew())
			{
				downloads.Add(k, res);
			}
			resAll.Add(k, res);
		}

        if(PlayerPrefs.HasKey(KEY_CONF_DB_CHECKSUM)){
            needUpdateConfDb = PlayerPrefs.GetString(KEY_CONF_DB_CHECKSUM) != getConfigDBChecksum();
        }

        // With nothing new to fetch, the download phase is skipped and every entry is extracted.
        if (downloads.Count == 0)
        {
			state = 2;
			_onDownOK = onDone; 
			// Extract runs off the main thread; Update learns progress only by polling each
			// entry's Status.
			Thread updateThread = new Thread(delegate()
			{
				Debug.Log("begin thread");
				foreach (KeyValuePair<string, DynamicRes> kvpair in resAll)
				{
					kvpair.Value.Extract();
				}
				
			});
			updateThread.Start();
		}
        else
        {
            //检查是否有新版本需要下载, 但是实际上,这里一般都是有文件需要下载的了
			_downLoadRoot.SetActive(true);
			progressBar.gameObject.SetActive(true);
			foreach (KeyValuePair<string, DynamicRes> kvpair in downloads)
			{
				kvpair.Value.Download(cdn);
			}
			state = 1;
			_onDownOK = onDone;    
        }
	}

	void handleDownloadProgress()
	{
		double size = 0;//总大小
		double downed = 0;//已下载
		bool done = true;//是否都下载完毕了
		// Any failed entry switches to state 10 at once, and any entry still at STATUS_INIT keeps
		// the phase open. Example: 512 KB downloaded of 2 MB gives a bar of 0.25 and the text
		// "512.00 KB/2.00 MB".
		foreach (KeyValuePair<string, DynamicRes> kvpair in downloads)
		{
			DynamicRes res = kvpair.Value;
			//下载失败
			if (res.Status == DynamicRes.STATUS_DOWN_FAILED)
			{
				state = 10;
				return;
			}
			size += res.Size;
			downed += res.Downloaded;
			//为初始话状态表示没下载完成
			if (res.Status == DynamicRes.STATUS_INIT)
			{
				done = false;
			}
		}
		//下载完毕
		if (done)
		{
			//全部完成
			state = 2;
			Thread updateThread = new Thread(delegate()
			{
				Debug.Log("begin thread");
				// Extraction covers all of resAll, not only the entries just downloaded.
				foreach (KeyValuePair<string, DynamicRes> kvpair in resAll)
				{
					kvpair.Value.Extract();
				}
				
			});
			updateThread.Start();
		}
		else
		{
			//更新数据
			progressBar.SetProgress((float)downed / (float)size);
			progressText.text = string.Format("{0}/{1}",FormatFileSize((long)downed),FormatFileSize((long)size));

		}

	}


	/// <summary>
	/// 更新解压进度
	/// </summary>
	void handleExtractProgress()
	{
		// Counts the entries at STATUS_EXTRACTED. If resAll is empty, 0 >= 0 moves straight to
		// state 3.
		int extract = 0;//已解压数
		foreach (KeyValuePair<string, DynamicRes> kvpair in resAll)
		{
			DynamicRes res = kvpair.Value;
		 	
			if (res.Status == DynamicRes.STATUS_EXTRACTED)
			{
				extract ++;
			}
		}
		//解压完毕
		if (extract >= resAll.Count)
		{
			state = 3;
		}
		else
		{
			//更新数据
			progressBar.SetProgress((float)extract / (float)resAll.Count);
			progressText.text = string.Format("{0}/{1}",extract,resAll.Count);
		}
	}

	public static string FormatFileSize(long fileSize)
	{
		// Uses 1024-based units: 1536 gives "1.50 KB", 5242880 gives "5.00 MB", 900 gives "900
		// bytes", and a negative size gives "0 bytes".
		if (fileSize < 0)
			return "0 bytes";
		else if (fileSize >= 1024 * 1024 * 1024)
			return string.Format("{0:########0.00} GB", ((double)fileSize) / (1024 * 1024 * 1024));
		else if (fileSize >= 1024 * 1024)
			return string.Format("{0:####0.00} MB", ((double)fileSize) / (1024 * 1024));
		else if (fileSize >= 1024)
			return string.Format("{0:####0.00} KB", ((double)fileSize) / 1024);
		else
			return string.Format("{0} bytes", fileSize);
	}

	void Update()
	{
		if (isLoading)
		{
            if (state == 0)
            {
                tipText.text = Localization.Instance.GetText("register017");
                progressText.text = string.Empty;
                progressBar.SetInitProgress(0);
            }
			else if (state == 1)
			{
				//下载中
				tipText.text = Localization.Instance.GetText("register002");
				handleDownloadProgress();
			}
			else if (state == 2)
			{
				tipText.text = Localization.Instance.GetText("register004");
				handleExtractProgress();
			}
			else if (state == 3)
			{
                tipText.text = Localization.Instance.GetText("register018");
                progressText.text = string.Empty;

                // Clearing the cache forces a fresh MD5 of the extracted DB, which the next
                // BeginUpdateDB compares against.
                confDbChecksum = null;
                PlayerPrefs.SetString(KEY_CONF_DB_CHECKSUM, getConfigDBChecksum());
				// Moving to state 4 before invoking the callback keeps it from running on later
				// frames.
				state = 4;
				HudManager.Instance.HideWaitView();
				_onDownOK.Invoke();
			} else if (state == 10)
			{
                TalkingDataUtils.OnDBExit();
				//下载失败
				isLoading = false;
				HudManager.Instance.HideWaitView();

				SimplePopPage.Options options = new SimplePopPage.Options();
				options.style = SimplePopPage.Style.OneBtn;
				options.title = Localization.Instance.GetText("warn001"); 
				options.content = Localization.Instance.GetText("warn080"); 
				options.actionMBtn = delegate()
				{
					Application.Quit();
				};
				HudManager.Instance.PopSimplePopView(options);
			}
		}
	}
}
