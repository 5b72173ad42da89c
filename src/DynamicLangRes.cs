/*
 * Manages one language zip under persistentDataPath/lang. It reports whether the local copy is
 * missing or differs from the expected MD5, downloads it from a CDN through RADownloadMgr, and
 * unzips it next to itself. The download callbacks write the shared downloaded and status fields,
 * which callers read through the DynamicRes properties.
 */
using System.IO;
using UnityEngine;
using Ixvovik;

public class DynamicLangRes : DynamicRes
{
    string localPath;
    int downloadRetry;

    public DynamicLangRes(string ver, string name, string md5, double size): base(ver, name, md5, size)
    {
        localPath = UnityEngine.Application.persistentDataPath + "/lang";
    }

    public override bool IsNew()
    {
        string file = localPath + "/" + name + ".zip";
        // A missing file always counts as new. Otherwise the file is new whenever its MD5 string
        // differs from the expected one, compared with case-sensitive string inequality.
        if (!File.Exists(file))
        {
            return true;
        }
        Debug.Log("Checking lang file:" + name + " md5:" + md5 + " size:" + size);
        string localMd5 = FileUtil.GetMD5(file);
        Debug.Log("Local file md5:" + localMd5);
        return localMd5 != md5;
    }

    string getUrl()
    {
        // Version "0" maps to the unversioned folder. For example, ver "3" and name "en" give
        // "/lang_3/en.zip", which is appended to cdnBase.
        if (ver == "0")
        {
            return "/lang/" + name + ".zip";
        }
        return "/lang_" + ver + "/" + name + ".zip";
    }

    public override void Download(string cdnBase)
    {
        Debug.Log("Download lang file:" + name + "  " + cdnBase + getUrl());
        int taskID = RADownloadMgr.Instance().AddDownloadTask(
            cdnBase + getUrl(),
            localPath,
            name + ".zip",
            (RADownloadTask task, int cur, int total) =>
            {
                // cur is the byte count reported by the downloader, which includes any part
                // resumed from an earlier temp file.
                downloaded = cur;
            },
            (RADownloadTask task, DownloadResponse resp) =>
                {
                    if(resp.errCode == 0)
                    {
                        status = STATUS_DOWNLOADED;
                    } else {
                        // downloadRetry is never reset, so this instance calls Download again at
                        // most three times over its whole lifetime.
                        if (downloadRetry < 3)
                        {
                            downloadRetry++;
                            Download(cdnBase);
                        } else {
                            status = STATUS_DOWN_FAILED;
                        }
                    }
                });
        // Holds -1 when the manager rejects the task because the same target file is already
        // registered under a different URL.
        downTaskId = taskID;
    }

    public override void Extract()
    {
        string file = localPath + "/" + name + ".zip";
        RAZip.UnZip(file, localPath);
        status = STATUS_EXTRACTED;
    }
}
