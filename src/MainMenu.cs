/*
 * Runs the main menu. It shows a preview of the selected car, cycles through cars with arrow keys
 * or buttons, locks cars whose minKills is above the saved lifetime kills, and loads the chosen
 * map's scene. currCar is static so that SkinManagment can read the selection in the level scene.
 * The two map toggles are kept so that exactly one stays on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Read by SkinManagment.Awake in the level to choose the player car.
    /// </summary>
    public static int currCar = 0;

    public Transform carPos;
    public SkinManagment manager;
    public Toggle map1;
    public Toggle map2;
    public Button leftBtn;
    public Button rightBtn;
    public Text kills;
    public GameObject lockImg;
    public Text lockText;
    
    int currMap = 0;
    int viewCar = 0;

    bool locked = false;
    GameObject currCarGM;

    void Start()
    {
        // These reset values that a level may have changed, such as a pause at time scale 0 or
        // TimeController's slow motion.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        UpdToggles();

        // Kills are loaded before SpawnCar, so the first lock check uses the saved lifetime kills.
        GameManager.LoadKills();
        SpawnCar();

        kills.text = "KILLS: " + GameManager.kills.ToString();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SetCar(1);
            rightBtn.Select();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SetCar(-1);
            leftBtn.Select();
        }
    }

    public void PlayGame()
    {
        if (locked)
        {
            return;
        }

        // Map index 0, or any value other than 1, loads build scene 1; index 1 loads scene 2.
        switch(currMap)
        {
            default:
                SceneManager.LoadScene(1);
                break;
            case 1:
                SceneManager.LoadScene(2);
                break;
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    void SpawnCar()
    {
        if (manager.carSets.Count > 0)
        {
            if (currCarGM != null)
            {
                // Destroy takes effect at the end of the frame, so the old preview exists for the
                // rest of this frame next to the new one.
                Destroy(currCarGM);
            }
            
            currCarGM = Instantiate(manager.carSets[currCar], carPos.position, carPos.rotation, carPos);
            currCarGM.GetComponent<Rigidbody>().isKinematic = true;
            // Every script on the preview is disabled and its body made kinematic, so the model
            // sits still in the menu.
            foreach (var mono in currCarGM.GetComponents<MonoBehaviour>())
            {
                mono.enabled = false;
            }

            var skinManager = currCarGM.GetComponent<SkinManager>();
            // For example, with minKills 20 and 12 saved kills, the car is locked and the text
            // shows "KILLS: 20".
            if (skinManager.minKills > GameManager.kills)
            {
                locked = true;
                lockImg.SetActive(true);
                lockText.text = "KILLS: " + skinManager.minKills;
            } else
            {
                locked = false;
                lockImg.SetActive(false);
            }
        }
    }

    public void SetCar(int i)
    {
        // Selection wraps around: with 4 cars, index 3 plus 1 becomes 0, and index 0 minus 1
        // becomes 3.
        currCar += i;
        int size = manager.carSets.Count;
        if (currCar < 0)
        {
            currCar = size - 1;
        }
        if (currCar >= size)
        {
            currCar = 0;
        }

        SpawnCar();
    }

    public void SetMap1()
    {
        // Runs when the user turns map1 on, or turns it off while map2 is also off; in both cases
        // the toggles are reset so map1 stays selected.
        if (map1.isOn || !map2.isOn)
        {
            currMap = 0;
            UpdToggles();
        }
    }

    public void SetMap2()
    {
        if (map2.isOn || !map1.isOn)
        {
            currMap = 1;
            UpdToggles();
        }
    }

    void UpdToggles()
    {
        map1.isOn = (currMap == 0);
        map2.isOn = (currMap == 1);
    }
}
