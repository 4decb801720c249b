/*
 * Picks one IInput source and turns its readings into static events each frame. Update polls the
 * active input, raises onMovementInput with a single direction (NONE when idle), and raises
 * onBombPlaceCommand when the bomb button reads true. ChangeInput selects the source: it hides
 * every mobile control, enables only the chosen one and saves the mode to PlayerPrefs.
 * SetDefaultInput reloads the saved mode, defaulting to JOYSTICK, whenever a level or a network
 * game starts.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public delegate void OnMovementInput(MovementSide side);
    public delegate void OnBombPlaceCommand();
    public delegate void OnInputChange();

    public static InputManager Instance;

    public IInput input;
    public bool isDebug;
    public ArrowInput arrowsLeftInput;
    public ArrowInput arrowsRigthInput;
    public SwipeInput swipeInput;
    public AreaInput areaInput;
    public JoyStickInput joyStickInput;
    public InputModes mode;

    public static event OnMovementInput onMovementInput;
    public static event OnBombPlaceCommand onBombPlaceCommand;
    public static event OnInputChange onInputChange;

    private void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        MultiPlayerGameManager.onNetworkStartGame += MultiPlayerGameManager_onNetworkStartGame;
        LevelManager.onLevelStart += LevelManager_onLevelStart;
    }

    void OnDisable()
    {
        MultiPlayerGameManager.onNetworkStartGame -= MultiPlayerGameManager_onNetworkStartGame;
        LevelManager.onLevelStart -= LevelManager_onLevelStart;
    }

    void MultiPlayerGameManager_onNetworkStartGame(int playerNo)
    {
        SetDefaultInput();
    }

    void LevelManager_onLevelStart(LevelConfig level)
    {
        SetDefaultInput();
    }

    void Update()
    {
        // Until ChangeInput has run, input is null and no events are raised.
        if (input != null)
        {
            // The order of these checks sets priority: horizontal wins over vertical, so with
            // horizontal 1 and vertical 1 both read, only RIGTH is raised.
            if (input.GetHorizontal() == 1)
            {
                RaiseOnMovementInput(MovementSide.RIGTH);
            }
            else if (input.GetHorizontal() == -1)
            {
                RaiseOnMovementInput(MovementSide.LEFT);
            }
            else if (input.GetVertical() == 1)
            {
                RaiseOnMovementInput(MovementSide.UP);
            }
            else if (input.GetVertical() == -1)
            {
                RaiseOnMovementInput(MovementSide.DOWN);
            }
            else
            {
                // NONE is sent on every frame with no direction, so subscribers get a movement
                // event each frame even while idle.
                RaiseOnMovementInput(MovementSide.NONE);
            }

            // This call also clears the latched bomb flag of inputs that use OnBomb.
            if (input.GetInteractButton())
            {
                RaiseOnPlaceCommand();
            }
        }
    }

    public void RaiseOnMovementInput(MovementSide side)
    {
        if (onMovementInput != null)
        {
            onMovementInput(side);
        }
    }

    public void RaiseOnPlaceCommand()
    {
        if (onBombPlaceCommand != null)
        {
            onBombPlaceCommand();
        }
    }

    public void SetDefaultInput()
    {
        var savedMode = (InputModes)PlayerPrefs.GetInt("InputMode", (int)InputModes.JOYSTICK);
        ChangeInput(savedMode);
    }

    public void ChangeInput(InputModes inputMode)
    {
        DeactiveAllMobile();
        switch (inputMode)
        {
            case InputModes.STANDALONE:
                // STANDALONE uses the component on this same GameObject and shows no mobile
                // control. If no such component is attached, input becomes null and Update raises
                // nothing.
                input = GetComponent<StandaloneInput>();
                break;
            case InputModes.ARROWLEFT:
                input = arrowsLeftInput;
                arrowsLeftInput.gameObject.SetActive(true);
                break;
            case InputModes.ARROWRIGTH:
                input = arrowsRigthInput;
                arrowsRigthInput.gameObject.SetActive(true);
                break;
            case InputModes.SWIPE:
                input = swipeInput;
                swipeInput.gameObject.SetActive(true);
                break;
            case InputModes.AREA:
                input = areaInput;
                areaInput.gameObject.SetActive(true);
                break;
            case InputModes.JOYSTICK:
                input = joyStickInput;
                joyStickInput.gameObject.SetActive(true);
                break;
        }
        // Saving the mode here lets the next SetDefaultInput restore this choice.
        PlayerPrefs.SetInt("InputMode", (int)inputMode);        
    }

    public void DeactiveAllMobile()
    {
        arrowsLeftInput.gameObject.SetActive(false);
        arrowsRigthInput.gameObject.SetActive(false);
        swipeInput.gameObject.SetActive(false);
        areaInput.gameObject.SetActive(false);
        joyStickInput.gameObject.SetActive(false);
    }
}
