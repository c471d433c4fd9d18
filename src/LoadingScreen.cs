/*
 * Loads the localized loading screen prefab when the object wakes and collects progress reports.
 * Once current reaches max, it waits 0.888 seconds of fixed time, then calls
 * callback.OnProgressMax once.
 */
using UnityEngine;
using DraroNor.Core;

public class LoadingScreen : MonoBehaviour
{

    public ProgressBarCallback callback;

    float timeCount = 0;
    bool loaded = false;
    bool end;

    int max, current = 0;

    public void AddProgress(int m, int c)
    {
        this.max = m;
        // Each call replaces max but adds to current, e.g. AddProgress(4, 1) twice gives 2 of 4.
        this.current += c;
        SetProgress(this.max, this.current);
    }

    private void SetProgress(int max, int current)
    {
        float f = current / (max * 1f);
        if (f >= 1f)
        {
            loaded = true;
        }
    }

    void Awake()
    {
        DraroNor.Localization.Init();
        if (DraroNor.Localization.constLocaleFile == "zhcn")
        {
            // Falls back to the enus prefab if the zhcn one cannot be loaded.
            GameObject prefab = (GameObject)UnityEngine.Resources.Load("Locales/" + "GUI_Loading" + "_zhcn");
            if (prefab == null)
            {
                prefab = (GameObject)UnityEngine.Resources.Load("Locales/" + "GUI_Loading" + "_enus");
            }

            GameObject.Instantiate(prefab, this.gameObject.transform);
        }
        else
        {
            GameObject prefab = (GameObject)UnityEngine.Resources.Load("Locales/" + "GUI_Loading" + "_enus");
            GameObject.Instantiate(prefab, this.gameObject.transform);
        }
    }

    // Use this for initialization
    void Start()
    {
    }        

    void FixedUpdate()
    {
        if(!loaded || end)
        {return;}
        timeCount += Time.fixedDeltaTime;
        if (timeCount >= 0.888f)
        {
            if (callback != null)
            {
                callback.OnProgressMax();
            }
            // The end flag makes FixedUpdate return at once from now on, so the callback fires
            // only once.
            end = true;
        }
    }
}
