/*
 * Runs a round of the game. The Play button resets the score and starts spawning birds from the
 * left edge every 0.3 to 0.5 seconds. Each kill reported by BirdControl adds score, a bone and a
 * blood effect, and a bird reaching the end trigger stops the round. Score resets every round,
 * while the kill total and the high score persist in PlayerPrefs. Several steps also request an
 * interstitial ad through AndroidUnity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Gamecontrol : MonoBehaviour,IPointerDownHandler
{
    public static Gamecontrol Instance;
    public Transform PosBone;
    public Animator Anim;
    private float timeBird;

    public Text txtScore;
    private int Score;
    private int Kill;
    private bool isPlay;
    public GameObject PanelEndGame;
    public GameObject PanelHighScore;
    public GameObject PanelNote;

    public Button btPlay;
    public Button btHideScore;
    public Button btCloseHighScore;
    public Text txtHighScore;

    public Text txtKill;

    public GameObject record;

    public GameObject good;
    void Awake()
    {
        // Set in Awake so other objects can reach this controller from their Start or later calls.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        ResetScore();
        btPlay.onClick.AddListener(PlayGame);
        btHideScore.onClick.AddListener(ShowPanelHighScore);
        btCloseHighScore.onClick.AddListener(ClosePanelHighScore);
        CheckHighScore();
        // PanelEndGame starts visible and holds the Play button, acting as the menu.
        PanelEndGame.SetActive(true);
        PanelHighScore.SetActive(false);
        PanelNote.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlay)
        {
            // timeBird starts at 0, so the first bird appears on the first frame of play.
            timeBird -= Time.deltaTime;
            if(timeBird < 0)
            {
                AutoAddBird();
                timeBird = Random.Range(0.3f, 0.5f);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("Click ...");
        // Sets the attack animation state; AttackDone sets it back to 0.
        Anim.SetInteger("StatusAnim", 1);
        SoundControl.Instance.PlayClick();
    }
    public void AttackDone()
    {
        Debug.Log("Done ...");
        Anim.SetInteger("StatusAnim", 0);
    }
    void AutoAddBird()
    {
        GameObject bird = PoolSpawn.Instance.Spawn(PoolType.Bird);
        float RandomY = Random.Range(-1.8f, 1.8f);
        // Birds start at x = -5 with y between -1.8 and 1.8.
        bird.transform.position = new Vector3(-5, RandomY);
        bird.SetActive(true);
    }

    public void AddEFDie(Vector3 _pos)
    {
        GameObject DieEf = PoolSpawn.Instance.Spawn(PoolType.EfDie);
        DieEf.transform.position = _pos;
    }

    public void AddBone()
    {
        GameObject bone = PoolSpawn.Instance.Spawn(PoolType.Bone);
        bone.transform.position = PosBone.position;
        Rigidbody2D rigBone = bone.GetComponent<Rigidbody2D>();
        // The integer ranges exclude their maximum, so each force component and the z angle fall
        // between 100 and 199.
        int RandomX = Random.RandomRange(100,200);
        int RandomY = Random.RandomRange(100, 200);
        int RandomZ = Random.RandomRange(100, 200);
        bone.transform.eulerAngles = new Vector3(0, 0, RandomZ);
        rigBone.AddForce(new Vector3(RandomX, RandomY, 0));
        GameObject efblood = PoolSpawn.Instance.Spawn(PoolType.efBloodBone);
        efblood.transform.position = PosBone.position;
        efblood.transform.eulerAngles = new Vector3(0, 90, -90); 
    }



    public void AddScore()
    {
        // Kills reported after EndGame are ignored.
        if (isPlay)
        {
            Score++;
            txtScore.text = Score.ToString();
            Kill += 1;
            txtKill.text = "消灭:" + Kill.ToString();
            // Storing the kill total on every kill lets it carry across rounds and sessions.
            PlayerPrefs.SetInt(KeySave.numKill, Kill);
            // 触发一个插屏广告
            if (Kill%50 == 0)
            {
                good.SetActive(true);
                AndroidUnity.Instance.ShowAd();
                Time.timeScale = 0;
            }

        }
    }

    public void CloseGood()
    {
        good.SetActive(false);
        Time.timeScale = 1;
    }
    #region Button Event

    void ResetScore()
    {
        Score = 0;
        txtScore.text = "0";
    }

    void PlayGame()
    {
        ResetScore();
        isPlay = true;
        SoundControl.Instance.PlayClick();
        PanelEndGame.SetActive(false);
    }
    void ShowPanelHighScore()
    {
        PanelHighScore.SetActive(true);
        AndroidUnity.Instance.ShowAd();
        SoundControl.Instance.PlayClick();
    }
    void ClosePanelHighScore()
    {
        PanelHighScore.SetActive(false);
        SoundControl.Instance.PlayClick();
    }
    #endregion
    public void EndGame()
    {
        // This guard makes EndGame run only once per round, even if several birds reach the end
        // trigger.
        if (isPlay)
        {
            isPlay = false;
            // Score still holds this round's value here, because ResetScore runs only on the next
            // Play.
            CheckHighScore();
            PanelNote.SetActive(true);
            AndroidUnity.Instance.ShowAd();
            StartCoroutine(delayNote());
            SoundControl.Instance.PlayMiss();
        }
    }

    void CheckHighScore()
    {
        // GetInt returns 0 when the key is absent, so on the first run any score above 0 counts as
        // a record.
        int highScore = PlayerPrefs.GetInt(KeySave.HighScore);
        // Reloads Kill from the value AddScore saved.
        Kill = PlayerPrefs.GetInt(KeySave.numKill, 0);
        if (Score > highScore)
        {
            highScore = Score;
            PlayerPrefs.SetInt(KeySave.HighScore, Score);
            PlayerPrefs.Save();
            record.SetActive(true);
            AndroidUnity.Instance.ShowAd();
        }
        txtHighScore.text = "最佳:" + highScore.ToString();
        txtKill.text = "消灭:" + Kill.ToString();
    }

    public void CloseRecord()
    {
        record.SetActive(false);
    }

    IEnumerator delayNote()
    {
        // WaitForSeconds uses scaled time; after 2 seconds the note gives way to the end panel
        // with its Play button.
        yield return new WaitForSeconds(2f);
        PanelEndGame.SetActive(true);
        PanelNote.SetActive(false);
    }
}
