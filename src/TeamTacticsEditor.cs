/*
 * Binds a tactics panel built with the Bitverse GUI to a TeamTactics object. Awake finds the
 * sliders, toggles and two player-pick buttons by name and hooks their events; each slider handler
 * maps the slider's integer value to a label text, and every change sets isDataChanged.
 * LoadTactics copies a TeamTactics into the controls and clears the flag, ApplyTactics copies the
 * control values back, and Start loads User.tactics. The two buttons arm a player-pick mode, which
 * FinishingSelPlayers ends; any click on the panel also calls it, and it shows the chosen players'
 * names.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class TeamTacticsEditor : MonoBehaviour
{
    /// <summary>
    /// Points to the last instance to run Awake; other code reaches the editor through it.
    /// </summary>
    public static TeamTacticsEditor current;

    BitHorizontalSlider mentality;
    BitHorizontalSlider defenceLine;
    BitHorizontalSlider converge;
    BitHorizontalSlider passDirection;
    BitHorizontalSlider passDistance;
    BitHorizontalSlider tempo;
    BitHorizontalSlider press;
    BitHorizontalSlider freekickDistance;

    BitToggle useCounterAttack;
    BitToggle useForwardPassing;
    BitToggle useLongTanc;
    BitToggle useShortCorner;
    BitToggle useLongGoalShot;
    BitToggle useOffsideTactic;
    BitToggle useMouseControl;
    BitButton btn_penaltici;
    BitButton btn_frikikci;

    [HideInInspector]
    public BitGroup panel;

    /// <summary>
    /// The player pick in progress: set by the two buttons and reset to none by
    /// FinishingSelPlayers.
    /// </summary>
    [HideInInspector]
    public Selection selection;

    [HideInInspector]
    public Player penaltyUser;

    [HideInInspector]
    public Player freekickUser;

    /// <summary>
    /// Set by every control handler and cleared only by LoadTactics; ApplyTactics leaves it as it
    /// is.
    /// </summary>
    [HideInInspector]
    public bool isDataChanged = false;

    /// <summary>
    /// Controls are found by their names in the panel hierarchy, so renaming one in the layout
    /// breaks the lookup. The handlers are attached here, before Start calls LoadTactics, which is
    /// what lets loading refresh the labels.
    /// </summary>
    private void Awake()
    {
        current = this;
        panel = GetComponent<BitGroup>();
        selection = Selection.none;
        panel.MouseClick += Mouse_Click;
        mentality = panel.GetControlInChildren<BitHorizontalSlider>("mentality slider");
        defenceLine = panel.GetControlInChildren<BitHorizontalSlider>("defenceLine slider");
        converge = panel.GetControlInChildren<BitHorizontalSlider>("converge slider");
        passDirection = panel.GetControlInChildren<BitHorizontalSlider>("passDirection slider");
        passDistance = panel.GetControlInChildren<BitHorizontalSlider>("passDistance slider");
        tempo = panel.GetControlInChildren<BitHorizontalSlider>("tempo slider");
        press = panel.GetControlInChildren<BitHorizontalSlider>("press slider");
        freekickDistance = panel.GetControlInChildren<BitHorizontalSlider>("freekickDistance slider");
        useCounterAttack = panel.GetControlInChildren<BitToggle>("useCounterAttack");
        useForwardPassing = panel.GetControlInChildren<BitToggle>("useForwardPassing");
        useLongTanc = panel.GetControlInChildren<BitToggle>("useLongTanc");
        useShortCorner = panel.GetControlInChildren<BitToggle>("useShortCorner");
        useLongGoalShot = panel.GetControlInChildren<BitToggle>("useLongGoalShot");
        useOffsideTactic = panel.GetControlInChildren<BitToggle>("useOffsideTactic");
        useMouseControl = panel.GetControlInChildren<BitToggle>("useMouseControl");
        useCounterAttack.ValueChanged += _ValueChanged;
        useForwardPassing.ValueChanged += _ValueChanged;
        useLongTanc.ValueChanged += _ValueChanged;
        useShortCorner.ValueChanged += _ValueChanged;
        useLongGoalShot.ValueChanged += _ValueChanged;
        useOffsideTactic.ValueChanged += _ValueChanged;
        useMouseControl.ValueChanged += _ValueChanged;

        mentality.ValueChanged += mentality_ValueChanged;
        defenceLine.ValueChanged += defenceLine_ValueChanged;
        converge.ValueChanged += converge_ValueChanged;
        passDirection.ValueChanged += passDirection_ValueChanged;
        passDistance.ValueChanged += passDistance_ValueChanged;
        tempo.ValueChanged += tempo_ValueChanged;
        press.ValueChanged += press_ValueChanged;
        freekickDistance.ValueChanged += freekickDistance_ValueChanged;
        btn_penaltici = Gui.GetButton(panel, "btn_penaltici", btn_penaltici_MouseClick);
        btn_frikikci = Gui.GetButton(panel, "btn_frikikci", btn_frikikci_MouseClick);
    }

    /// <summary>
    /// Toggles have no label to refresh, so their shared handler only marks the data as changed.
    /// </summary>
    void _ValueChanged(object sender, ValueChangedEventArgs e)
    {
        isDataChanged = true;
    }

    private void Start()
    {
        LoadTactics(User.tactics);
    }

    void Mouse_Click(object sender, MouseEventArgs e)
    {
        FinishingSelPlayers();
    }

    void mentality_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // The value is truncated to int and matched against -5..5, with three bands on each side
        // of 0. For example, -2.7 becomes -2 and falls in the second band; a value outside -5..5
        // leaves the label empty.
        switch ((int)mentality.Value)
        {
            case -5:
            case -4:
            case -3: txt = "Savunma"; break;
            case -2:
            case -1: txt = "Kontrollu Savunma"; break;

            case 0: txt = "Dengeli"; break;

            case 1:
            case 2: txt = "Kontrollu Hucum"; break;

            case 3:
            case 4:
            case 5: txt = "Hucum"; break;

        }
        panel.GetControlInChildren<BitLabel>("mentality label").Text = txt;
        isDataChanged = true;
    }

    void defenceLine_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // The same -5..5 scheme, with five bands of 2, 3, 1, 3 and 2 values.
        switch ((int)defenceLine.Value)
        {
            case -5:
            case -4: txt = "Geride"; break;
            case -3:
            case -2:
            case -1: txt = "Az Geride"; break;

            case 0: txt = "Normal"; break;

            case 1:
            case 2:
            case 3: txt = "Az Onde"; break;
            case 4:
            case 5: txt = "Onde"; break;

        }
        panel.GetControlInChildren<BitLabel>("defenceLine label").Text = txt;
        isDataChanged = true;
    }

    void converge_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // Same five-band split as the defence line.
        switch ((int)converge.Value)
        {
            case -5:
            case -4: txt = "Dar Alan"; break;
            case -3:
            case -2:
            case -1: txt = "Yakinlas"; break;

            case 0: txt = "Normal"; break;

            case 1:
            case 2:
            case 3: txt = "Uzaklas"; break;
            case 4:
            case 5: txt = "Genis Alan"; break;

        }
        panel.GetControlInChildren<BitLabel>("converge label").Text = txt;
        isDataChanged = true;
    }

    void passDirection_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // Same five-band split as the defence line.
        switch ((int)passDirection.Value)
        {
            case -5:
            case -4: txt = "Merkeze"; break;
            case -3:
            case -2:
            case -1: txt = "Genelde Merkeze"; break;

            case 0: txt = "Her Yone"; break;

            case 1:
            case 2:
            case 3: txt = "Genelde Kanatlara"; break;
            case 4:
            case 5: txt = "Kanatlara"; break;

        }
        panel.GetControlInChildren<BitLabel>("passDirection label").Text = txt;
        isDataChanged = true;
    }

    void passDistance_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // Same five-band split as the defence line.
        switch ((int)passDistance.Value)
        {
            case -5:
            case -4: txt = "Kisa"; break;
            case -3:
            case -2:
            case -1: txt = "Genelde Kisa"; break;

            case 0: txt = "Karisik"; break;

            case 1:
            case 2:
            case 3: txt = "Genelde Uzun"; break;
            case 4:
            case 5: txt = "Uzun"; break;

        }
        panel.GetControlInChildren<BitLabel>("passDistance label").Text = txt;
        isDataChanged = true;
    }

    void tempo_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // Same five-band split as the defence line.
        switch ((int)tempo.Value)
        {
            case -5:
            case -4: txt = "Yavas"; break;
            case -3:
            case -2:
            case -1: txt = "Dusuk"; break;

            case 0: txt = "Normal"; break;

            case 1:
            case 2:
            case 3: txt = "Hareketli"; break;
            case 4:
            case 5: txt = "Yuksek"; break;

        }
        panel.GetControlInChildren<BitLabel>("tempo label").Text = txt;
        isDataChanged = true;
    }

    void press_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        string txt = string.Empty;
        // Press uses the shorter range -2..2: -2 to 0 share one label, while 1 and 2 each get
        // their own.
        switch ((int)press.Value)
        {
            case -2:
            case -1:
            case 0: txt = "Dengeli"; break;
            case 1: txt = "ikili Alan Daraltma"; break;
            case 2: txt = "Coklu Alan Daraltma"; break;
        }
        panel.GetControlInChildren<BitLabel>("press label").Text = txt;
        isDataChanged = true;
    }

    void freekickDistance_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        // Values of -1 and below keep the fixed label. Otherwise the distance is 20 + 5 × value
        // metres, so 3 shows 35. The test uses the raw float, so -0.5 passes and truncates to 0,
        // which gives 20.
        string txt = "Hicbir Zaman";
        if (freekickDistance.Value > -1)
        {
            txt = (20 + (int)freekickDistance.Value * 5).ToString() + " Met. Altindaysa";
        }
        panel.GetControlInChildren<BitLabel>("freekickDistance label").Text = txt;
        isDataChanged = true;
    }

    /// <summary>
    /// Ends any pick in progress first so only one button stays highlighted, then arms the penalty
    /// pick and marks its button yellow with a prompt.
    /// </summary>
    void btn_penaltici_MouseClick(object sender, MouseEventArgs e)
    {
        FinishingSelPlayers();
        selection = Selection.penaltyUser;
        btn_penaltici.Text = "oyuncuyu sec";
        btn_penaltici.SetColor(Color.yellow);
    }

    /// <summary>
    /// Same as the penalty button, for the free-kick pick.
    /// </summary>
    void btn_frikikci_MouseClick(object sender, MouseEventArgs e)
    {
        FinishingSelPlayers();
        selection = Selection.freekickUser;
        btn_frikikci.Text = "oyuncuyu sec";
        btn_frikikci.SetColor(Color.yellow);
    }

    /// <summary>
    /// Clears the pick mode and turns both buttons white. Each button shows its chosen player's
    /// name, or ? when none is set; penaltyUser and freekickUser themselves are not changed.
    /// </summary>
    public void FinishingSelPlayers()
    {
        selection = Selection.none;
        btn_penaltici.SetColor(Color.white);
        btn_frikikci.SetColor(Color.white);
        if (penaltyUser != null)
        {
            btn_penaltici.Text = penaltyUser.data.per.name;
        }
        else
        {
            btn_penaltici.Text = "?";
        }
        if (freekickUser != null)
        {
            btn_frikikci.Text = freekickUser.data.per.name;
        }
        else
        {
            btn_frikikci.Text = "?";
        }
    }

    /// <summary>
    /// Setting slider values is expected to fire the value handlers, which refresh labels but also
    /// set isDataChanged; it is cleared at the end, since loaded tactics are unchanged.
    /// </summary>
    public void LoadTactics(TeamTactics tactics)
    {
        mentality.Value = tactics.mentality;
        defenceLine.Value = tactics.defenceLine;
        converge.Value = tactics.converge;
        passDirection.Value = tactics.passDirection;
        passDistance.Value = tactics.passDistance;
        tempo.Value = tactics.tempo;
        press.Value = tactics.press;
        freekickDistance.Value = tactics.freekickDistance;
        useCounterAttack.Value = tactics.useCounterAttack;
        useForwardPassing.Value = tactics.useForwardPassing;
        useLongTanc.Value = tactics.useLongTanc;
        useShortCorner.Value = tactics.useShortCorner;
        useLongGoalShot.Value = tactics.useLongGoalShot;
        useOffsideTactic.Value = tactics.useOffsideTactic;
        // The players are set before FinishingSelPlayers runs so the buttons show their names.
        penaltyUser = tactics.penaltyUser;
        freekickUser = tactics.freekickUser;
        FinishingSelPlayers();
        isDataChanged = false;
    }

    /// <summary>
    /// Writes the control values into the caller's object in place, truncating the slider values to
    /// int.
    /// </summary>
    public void ApplyTactics(TeamTactics tactics)
    {
        tactics.mentality = (int)mentality.Value;
        tactics.defenceLine = (int)defenceLine.Value;
        tactics.converge = (int)converge.Value;
        tactics.passDirection = (int)passDirection.Value;
        tactics.passDistance = (int)passDistance.Value;
        tactics.tempo = (int)tempo.Value;
        tactics.press = (int)press.Value;
        tactics.freekickDistance = (int)freekickDistance.Value;
        tactics.useCounterAttack = useCounterAttack.Value;
        tactics.useForwardPassing = useForwardPassing.Value;
        tactics.useLongTanc = useLongTanc.Value;
        tactics.useShortCorner = useShortCorner.Value;
        tactics.useLongGoalShot = useLongGoalShot.Value;
        tactics.useOffsideTactic = useOffsideTactic.Value;
        tactics.penaltyUser = penaltyUser;
        tactics.freekickUser = freekickUser;
    }

}
