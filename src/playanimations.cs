/*
 * Runs a character driven by taps and buttons. While idle it counts down five seconds and then
 * plays a random animation from RandAnimation, with the sound clip and effect object of the same
 * name. Touching colliders tagged duzi or head, or clicking a button, clears the other animator
 * bools, starts a named animation and hides the button container. Animator bools, AudioClips,
 * effect GameObjects and button GameObjects share names, which is how each lookup finds its match.
 * The *Over methods and AnimationIsOver reset state, restart the countdown and show the buttons;
 * LoadTry and LoadScene leave for other scenes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

public class playanimations:MonoBehaviour
{
    private Animator _animator;

    public UIButton[] _buttons;
    public List<string> RandAnimation;
    private int k;
    public GameObject[] Effect;
    /// <summary>
    /// While this is true, Update counts timer down toward the next random animation; touches,
    /// button clicks and random picks clear it, and the reset methods set it again.
    /// </summary>
    public bool caculate;
    public float timer = 5;
    public AudioClip[] Sounds;
    private Touch touch;
    /// <summary>
    /// Set when the duzi or head animation starts, each one blocking the other's touch; only
    /// AnimationIsOver clears them.
    /// </summary>
    private bool IsPlayduziAni;
    private bool isPlaymotouAni;
    /// <summary>
    /// Stays 1 while a handled touch is held down, so a held finger triggers only once; it returns
    /// to 0 once no touch remains.
    /// </summary>
    private int touchcount;
    /// <summary>
    /// Static, so a downloaded bundle stays cached under the key "show" for every instance and
    /// scene load.
    /// </summary>
    private static Dictionary<string, WWW> dictAssetBundleRefs = new Dictionary<string, WWW>();
    private string SceneURL = "http://assets.example/CatAR/show.unity3d"; 
    /// <summary>
    /// Cache version for LoadFromCacheOrDownload; a different number fetches the bundle again
    /// instead of using the cached copy.
    /// </summary>
    private int version = 2;
    public TweenPosition UpUI;
    public UpUIAnimation Play_Reverse;
    public GameObject Container;
    /// <summary>
    /// Counters for the *Over methods, which act only on some of their calls.
    /// </summary>
    public int DanceCount = 0;
    public int chongziCount = 0;
    public int XingZouCount = 0;
    public int UnHappyCount = 0;
    public GameObject ARCamera;
    private WWW www;
    // Use this for initialization
    void Start()
    {
        caculate = true;
        _animator = GetComponent<Animator>();
        foreach (var button in _buttons)
        {
            // Each button's click is routed to ButtonClick, which receives the button's
            // GameObject.
            UIEventListener.Get(button.gameObject).onClick = ButtonClick;
        }
        // Replaces whatever list the Inspector supplied with these six bool names.
        RandAnimation = new List<string>();
        RandAnimation.Add("gongfu");
        RandAnimation.Add("zhanli");
        RandAnimation.Add("chongzi");
        RandAnimation.Add("dancer");
        RandAnimation.Add("haqie");
        RandAnimation.Add("jiaohuaquanquan");
    }

    // Update is called once per frame
    void Update()
    {
        if (caculate)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                // Random.Range with ints excludes the upper bound, so k covers every entry.
                k = Random.Range(0, RandAnimation.Count);
                _animator.SetBool(RandAnimation[k], true);
                caculate = false;
                // The timer is reset here but stays idle until a reset method sets caculate again.
                timer = 5;

                // Plays only the first clip and activates only the first effect whose name
                // matches.
                foreach (var audioClip in Sounds)
                {
                    if (audioClip.name == RandAnimation[k])
                    {
                        GetComponent<AudioSource>().PlayOneShot(audioClip);
                        break;
                    }
                }
                int count = Effect.Length;
                for (int i = 0; i < count; i++)
                {
                    if (Effect[i].name == RandAnimation[k])
                    {
                        Effect[i].SetActive(true);
                        break;
                    }
                }
            }
        }



        if (Input.touchCount > 0)
        {
            // Touches during these layer-0 states are ignored, and touchcount is left unchanged.
            AnimatorStateInfo animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (animatorStateInfo.IsName("Base Layer.moduzi") || animatorStateInfo.IsName("Base Layer.motou") ||
                animatorStateInfo.IsName("Base Layer.bukaixin") || animatorStateInfo.IsName("Base Layer.shajiao") ||
                animatorStateInfo.IsName("Base Layer.qiaomen")
                || animatorStateInfo.IsName("Base Layer.xingzou")
                || animatorStateInfo.IsName("Base Layer.shuijiao")
                || animatorStateInfo.IsName("Base Layer.fahuo")
                || animatorStateInfo.IsName("Base Layer.huanhu")
                || animatorStateInfo.IsName("Base Layer.gangnam_style_2")
                )
            {
                return;
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                // A hit on any other tag returns before touchcount is set, so a later frame of the
                // same touch can still trigger.
                if (hitInfo.collider.gameObject.tag == "duzi" && touchcount == 0 && !isPlaymotouAni)
                {
                    // Clears any random animation bool so only moduzi plays; the effect loop turns
                    // on only effects named moduzi.
                    foreach (string animationName in RandAnimation)
                    {
                        if (getAnimationStatus(animationName))
                        {
                            _animator.SetBool(animationName, false);
                        }
                    }
                    int count = Effect.Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (Effect[i].name != "moduzi")
                        {
                            Effect[i].SetActive(false);
                        }
                        else
                        {
                            Effect[i].SetActive(true);
                        }
                    }
                    _animator.SetBool("moduzi", true);
                    IsPlayduziAni = true;
                    // Stops the current audio so the moduzi clip does not overlap it.
                    GetComponent<AudioSource>().Stop();
                    foreach (var audioClip in Sounds)
                    {
                        if (audioClip.name == "moduzi")
                        {
                            GetComponent<AudioSource>().PlayOneShot(audioClip);
                            break;
                        }
                    }
                    hideAllButtons();
                    caculate = false;

                }
                else if (hitInfo.collider.gameObject.tag == "head" && touchcount == 0 && !IsPlayduziAni)
                {
                    // Same sequence as the duzi branch, for motou.
                    foreach (string animationName in RandAnimation)
                    {
                        if (getAnimationStatus(animationName))
                        {
                            _animator.SetBool(animationName, false);
                        }
                    }
                    int count = Effect.Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (Effect[i].name != "motou")
                        {
                            Effect[i].SetActive(false);
                        }
                        else
                        {
                            Effect[i].SetActive(true);
                        }
                    }
                    _animator.SetBool("motou", true);
                    isPlaymotouAni = true;
                    GetComponent<AudioSource>().Stop();
                    foreach (var audioClip in Sounds)
                    {
                        if (audioClip.name == "motou")
                        {
                            GetComponent<AudioSource>().PlayOneShot(audioClip);
                            break;
                        }
                    }
                    hideAllButtons();
                    caculate = false;
                }
                else
                {
                    return;
                }
            }
            // Reached only when a branch above ran or the raycast hit nothing.
            touchcount = 1;
        }
        else
        {
            touchcount = 0;
        }


    }

    /// <summary>
    /// Clears every random and button bool plus motou and moduzi before starting the clicked
    /// button's animation, so only one runs.
    /// </summary>
    public void ButtonClick(GameObject bt)
    {
        GetComponent<AudioSource>().Stop();
        caculate = false;
        foreach (string animationName in RandAnimation)
        {
            if (getAnimationStatus(animationName))
            {
                _animator.SetBool(animationName, false);
            }

        }
        int counter = _buttons.Length;
        for (int i = 0; i < counter; i++)
        {
            if (getAnimationStatus(_buttons[i].name))
            {
                _animator.SetBool(_buttons[i].name, false);
            }
        }
        _animator.SetBool("motou", false);
        _animator.SetBool("moduzi", false);
        play_animationbyname(bt.name);
        foreach (var audioClip in Sounds)
        {
            if (audioClip.name == bt.name)
            {
                if (audioClip.name == "littleapply")
                {
                    // The volume set here also applies to every later clip played from this
                    // AudioSource.
                    GetComponent<AudioSource>().volume = 0.3f;
                }
                else
                {
                    GetComponent<AudioSource>().volume = 1f;
                }
                GetComponent<AudioSource>().PlayOneShot(audioClip);
                break;
            }
        }
        hideAllButtons();
    }

    /// <summary>
    /// Sets one bool and leaves active only the effects with the same name; with toggle false it
    /// still activates that effect.
    /// </summary>
    private void play_animationbyname(string name, bool toggle = true)
    {
        _animator.SetBool(name, toggle);
        int counter = Effect.Length;
        for (int i = 0; i < counter; i++)
        {
            if (Effect[i].name == name)
            {
                Effect[i].SetActive(true);
            }
            else
            {
                Effect[i].SetActive(false);
            }
        }
    }

    public void hideAllButtons()
    {
        Container.SetActive(false);
    }

    public void ShowAllButtons()
    {
        Container.SetActive(true);
    }

    /// <summary>
    /// Acts on every second call: the first call sees 0 and only counts to 1, the second sees 1 and
    /// resets to idle, and the counter wraps from 2 to 0.
    /// </summary>
    public void DanceAnimatoinOver()
    {
        if (DanceCount == 1)
        {
            // Stops the AudioSource once per clip in Sounds; with an empty array nothing is
            // stopped.
            foreach (var audioClip in Sounds)
            {
                GetComponent<AudioSource>().Stop();
            }
            // Unlike AnimationIsOver, this does not clear IsPlayduziAni or isPlaymotouAni.
            caculate = true;
            timer = 5;
            _animator.SetBool("dancer", false);
            _animator.SetBool("motou", false);
            _animator.SetBool("moduzi", false);
            ShowAllButtons();
            foreach (var effect in Effect)
            {
                effect.SetActive(false);
            }
        }
        DanceCount++;
        if (DanceCount == 2)
        {
            DanceCount = 0;
        }
    }

    public void ChongziAnimatoinOver()
    {
        if (chongziCount == 1)
        {
            foreach (var audioClip in Sounds)
            {
                GetComponent<AudioSource>().Stop();
            }
            caculate = true;
            timer = 5;
            _animator.SetBool("chongzi", false);
            _animator.SetBool("motou", false);
            _animator.SetBool("moduzi", false);
            ShowAllButtons();
            foreach (var effect in Effect)
            {
                effect.SetActive(false);
            }
        }
        chongziCount++;
        if (chongziCount == 2)
        {
            chongziCount = 0;
        }
    }

    /// <summary>
    /// Acts on every third call, when the counter is 2, and wraps from 3 to 0.
    /// </summary>
    public void XingZouAnimatoinOver()
    {
        if (XingZouCount == 2)
        {
            foreach (var audioClip in Sounds)
            {
                GetComponent<AudioSource>().Stop();
            }
            caculate = true;
            timer = 5;
            _animator.SetBool("xingzou", false);
            _animator.SetBool("motou", false);
            _animator.SetBool("moduzi", false);
            ShowAllButtons();
            foreach (var effect in Effect)
            {
                effect.SetActive(false);
            }
        }
        XingZouCount++;
        if (XingZouCount == 3)
        {
            XingZouCount = 0;
        }
    }

    public void UnHappyAnimatoinOver()
    {
        if (UnHappyCount == 1)
        {
            foreach (var audioClip in Sounds)
            {
                GetComponent<AudioSource>().Stop();
            }
            caculate = true;
            timer = 5;
            _animator.SetBool("bukaixin", false);
            _animator.SetBool("motou", false);
            _animator.SetBool("moduzi", false);
            ShowAllButtons();
            foreach (var effect in Effect)
            {
                effect.SetActive(false);
            }
        }
        UnHappyCount++;
        if (UnHappyCount == 2)
        {
            UnHappyCount = 0;
        }
    }

    /// <summary>
    /// Turns off only the first button bool and the first random bool found set, then clears motou,
    /// moduzi, the touch flags and all effects.
    /// </summary>
    public void AnimationIsOver()
    {
        foreach (var audioClip in Sounds)
        {
            GetComponent<AudioSource>().Stop();
        }
        caculate = true;
        timer = 5;
        int counter = _buttons.Length;
        for (int i = 0; i < counter; i++)
        {
            if (getAnimationStatus(_buttons[i].name))
            {
                // Goes through play_animationbyname so effects are updated, though all of them are
                // turned off below.
                play_animationbyname(_buttons[i].name, false);
                break;
            }
        }
        foreach (string animationName in RandAnimation)
        {
            if (getAnimationStatus(animationName))
            {
                _animator.SetBool(animationName, false);
                break;
            }
        }
        IsPlayduziAni = false;
        isPlaymotouAni = false;
        _animator.SetBool("motou", false);
        _animator.SetBool("moduzi", false);
        ShowAllButtons();
        foreach (var effect in Effect)
        {
            effect.SetActive(false);
        }
    }

    private bool getAnimationStatus(string name)
    {
        return _animator.GetBool(name);
    }

    /// <summary>
    /// ARCamera is destroyed before the level change; the PlayerPrefs key SceneID is set to 1 and
    /// build index 2 is loaded.
    /// </summary>
    public void LoadTry()
    {
        DestroyImmediate(ARCamera);
        PlayerPrefs.SetInt("SceneID",1);
        Application.LoadLevel(2);
    }
    /// <summary>
    /// Disables the UIButton components on _buttons and on every child of UpUI so clicks cannot
    /// start more work during loading.
    /// </summary>
    private void DisableBtn()
    {
        int counter =_buttons.Length;
        for (int i = 0; i < counter; i++)
        {
            _buttons[i].enabled = false;
        }
        UIButton[] btns = UpUI.gameObject.GetComponentsInChildren<UIButton>();
        if (btns == null)
        {
            return;
        }
        else
        {
            int count = btns.Length;
            for (int i = 0; i < count; i++)
            {
                btns[i].enabled = false;
            }
        }
    }
    public void LoadScene()
    {
        // Exceptions from disabling buttons, destroying the camera or starting the coroutine are
        // caught and dropped.
        try
        {
            DisableBtn();
            DestroyImmediate(ARCamera);
            StartCoroutine(DownloadShowSceneAsset());
        }
        catch
        {
            
        }
        finally
        {
        }
    }

    /// <summary>
    /// Downloads the bundle once per run of the program, since the dictionary is static; on error
    /// it logs and stops without caching, so a later call retries.
    /// </summary>
    IEnumerator DownloadShowSceneAsset()
    {
        if (!dictAssetBundleRefs.ContainsKey("show"))
        {
            WWW bundle = WWW.LoadFromCacheOrDownload(SceneURL, version);
            yield return bundle;
            if (bundle.error != null)
            {
                Debug.Log("加载场景有错");
                yield break;
            }
            if (bundle.isDone)
            {
                // The scene load starts before the bundle is stored under "show".
                Application.LoadLevelAsync("show");
            }
            dictAssetBundleRefs.Add("show", bundle);
        }
        else
        {
            // Later calls reuse the stored bundle and load the scene without downloading.
            dictAssetBundleRefs.TryGetValue("show", out www);
            if (www!=null)
            {
                Application.LoadLevelAsync("show");
            }
        }
        
    }
}
