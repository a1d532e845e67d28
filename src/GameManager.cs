/*
 * Runs one level session. It holds the singleton, the static pause, game-end and kill flags, and
 * the HUD objects. The lifetime kill count is loaded from PlayerPrefs in Awake and saved in
 * OnDisable, while currKills counts this session only. CarHealth reports deaths through CarDead
 * and GameOver. Pause freezes time, shows the menu and mutes audio, and unpausing restores the
 * previous time scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    /// <summary>
    /// These statics survive scene loads, so Awake resets the flags each time a level starts.
    /// </summary>
    public static bool gameEnded = false;
    public static bool pause = false;
    /// <summary>
    /// Lifetime kills persisted under the "Kills1" key; MainMenu compares this with each car's
    /// unlock threshold.
    /// </summary>
    public static int kills = 0;

    public int currKills = 0;
    public Transform camera;
    public Image hpBar;
    public Text killsText;
    public GameObject youLose;
    public GameObject youWin;
    public GameObject menu;
    public GameObject damageText;
    public Canvas canvas;
    public int shouldKill = 50;

    CarHealth[] players;

    /// <summary>
    /// Start sets this to 1, so unpausing before any pause restores normal speed.
    /// </summary>
    float savedTimeScale = 0;

    public static void LoadKills()
    {
        kills = PlayerPrefs.GetInt("Kills1");
    }

    public static void SaveKills()
    {
        PlayerPrefs.SetInt("Kills1", kills);
    }

    void Awake()
    {
        instance = this;
        gameEnded = false;
        pause = false;
        LoadKills();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause(!pause);
        }
    }

    void OnDisable()
    {
        SaveKills();
    }

    void Start()
    {
        savedTimeScale = 1.0f;
        // Taken once in Start, after every scene Awake, so it includes the player car that
        // SkinManagment creates in its Awake.
        players = FindObjectsOfType<CarHealth>();
        killsText.text = "KILLS: " + currKills;
    }

    public void CarDead()
    {
        kills++;
        currKills++;

        CarHealth player = null;
        foreach (var p in players)
        {
            if (p.IsAlive() && p.isPlayer)
            {
                player = p;
            }
        }
        // Winning needs both enough kills, 50 by default, and a living player car.
        if (currKills >= shouldKill && player != null && player.isPlayer)
        {
            GameWin();
        }
        killsText.text = "KILLS: " + currKills;
    }

    public void SetDamageAt(Vector3 worldPos, float damage)
    {
        // The clone is placed at the hit point in world space, and its TextMesh shows text such as
        // "-30".
        var canvasDmg = Instantiate(damageText.gameObject);
        var mesh = canvasDmg.GetComponentInChildren<TextMesh>();
        mesh.text = "-" + damage;
        canvasDmg.SetActive(true);
        canvasDmg.transform.position = worldPos;
    }

    public void GameOver()
    {
        ShowCursor();
        gameEnded = true;
        youLose.SetActive(true);
    }

    public void GameWin()
    {
        ShowCursor();
        gameEnded = true;
        youWin.SetActive(true);
    }

    public void GoMenu()
    {
        // Time.timeScale is global and carries across scene loads, so it must be restored before
        // the load.
        Pause(false);
        SceneManager.LoadScene(0);
    }

    public void PlayAgain()
    {
        Pause(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void OnApplicationFocus(bool focus)
    {
        // When the window regains focus during play, CameraMove reapplies its cursor state.
        if (focus && !pause && CameraMove.instance != null)
        {
            CameraMove.instance.UpdCursor();
        }
    }

    public void Pause(bool pause)
    {
        GameManager.pause = pause;
        menu.SetActive(pause);

        if (pause)
        {
            // Saving the current scale means a TimeController slow-motion value such as 0.25 is
            // restored after the pause rather than reset to 1.
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            ShowCursor();
        } else
        {
            Time.timeScale = savedTimeScale; 
            if (CameraMove.instance != null)
            {
                CameraMove.instance.UpdCursor();
            }
        }

        // Every AudioSource found is toggled, including ones that were already disabled, so all of
        // them come back enabled on resume.
        foreach (var a in FindObjectsOfType<AudioSource>())
        {
            a.enabled = !pause;
        }
    }

    void ShowCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
