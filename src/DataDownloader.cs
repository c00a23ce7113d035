/*
 * Makes sure a data file named from the app version and bundle identifier exists in the persistent
 * data folder, downloading it from DataLink when missing, then loads saved data, opens the file
 * and starts the Startup scene. The WebClient handlers only store progress, messages and a
 * completion flag in fields; Update copies them to the UI each frame and starts LoadData once when
 * the flag is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.ComponentModel;
using System.Net;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class DataDownloader : MonoBehaviour
{
    [Header("UI")]
    public Text Percentage;
    public Slider Progressbar;
    public Text Info;

    public string DataLink;
    private string DataLocation;
    public int progress;
    public bool DownloadCompleted;
    public bool LoadDataCalled;
    private long BytesReceived;
    private long TotalBytesToreceive;
    private WebClient Client;
    private string info;
    // Use this for initialization
    void Start()
    {
        DataLocation = string.Format("main.{0}.{1}.obb", Application.version, Application.bundleIdentifier);

        Progressbar.maxValue = 100;
        Progressbar.minValue = 0;
        // The file lives in the writable data folder: on a phone the package folder is read-only.
        if (File.Exists(Application.persistentDataPath + "/" + DataLocation) == true)
        {
            StartCoroutine("LoadData");
        }
        else
        {
            StartDownload();
        }
    }
    void Update()
    {
        // Sizes are shown in thousands of bytes with integer division, so 2,500,000 bytes reads as
        // 2500.
        long kbRecieved = BytesReceived / 1000;
        long kbTotalToReceive = TotalBytesToreceive / 1000;

        Info.text = info;
        Progressbar.value = progress;
        Percentage.text = string.Format("{0}/{1} {2}%", kbRecieved, kbTotalToReceive, progress);

        // LoadDataCalled keeps the coroutine from starting again on every later frame while
        // DownloadCompleted stays true.
        if (DownloadCompleted == true && LoadDataCalled == false)
        {
            StartCoroutine("LoadData");
            LoadDataCalled = true;
        }


    }
    protected IEnumerator LoadData()
    {
        // Saved data and settings load before the file is read, on both the existing-file and the
        // downloaded path.
        Saver.Load();
        Saver.LoadSettings();
        Saver.LoadUsername();
        info = "Loading Data";
        // Version 0 is passed as the cache version for the downloaded file, which WWW takes as a
        // file URL.
        WWW www = WWW.LoadFromCacheOrDownload("file://" + Application.persistentDataPath + "/" + DataLocation, 0);
        yield return www;
        // A file that fails to load shows its error instead of going on without the data.
        if (www.error != null)
            info = www.error;
        else if (www.isDone == true)
            StartCoroutine("LoadLevel");
    }
    IEnumerator LoadLevel()
    {
        SceneManager.LoadSceneAsync("Startup");
        yield return null;
    }
    void StartDownload()
    {
        info = "Downloading Data";
        Client = new WebClient();
        Client.DownloadFileCompleted += new AsyncCompletedEventHandler(OnCompleted);
        Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnProgressChanged);
        Client.DownloadFileAsync(new Uri(DataLink), Application.persistentDataPath + "/" + DataLocation);
    }

    public void OnCompleted(object sender, AsyncCompletedEventArgs e)
    {
        // On an error DownloadCompleted stays false, so Update never starts LoadData and the
        // message stays on screen.
        if (e.Error == null)
        {
            DownloadCompleted = true;
            Client.Dispose();
        }
        else
        {
            info = e.Error.Message;
            Client.Dispose();
        }
        if (e.Cancelled == true)
        {
            Client.Dispose();
        }

    }
    public void OnProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        // ProgressPercentage runs from 0 to 100, matching the slider bounds set in Start.
        progress = e.ProgressPercentage;
        BytesReceived = e.BytesReceived;
        TotalBytesToreceive = e.TotalBytesToReceive;
    }
}
