/*
 * Keeps a list of selectable characters. Awake numbers them and reads each one's unlock threshold
 * by index from GamePlayVariables.Instance.ObjToUnlocks. Init forwards each character's new-group
 * event through this object's own OnSetNewCharacterEvent. UnlockCharacters unlocks characters
 * against a count of completed objectives and opens selection once at least two are unlocked.
 * OnGameStart then disables the groups that were not picked, hides the cursor on the picked one,
 * and disables every button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    [HideInInspector]
    public bool characterSelectionAvaliable;

    public List<CharacterSelectable> characters;

    [HideInInspector]
    public CharacterGroupUnityEvent OnSetNewCharacterEvent = new CharacterGroupUnityEvent();
    [HideInInspector]
    public int objectiveCountTarget = 9999;

    private void Awake()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].index = i;
            // A -1 entry marks a character that no objective count can unlock, and
            // UnlockCharacters skips it. ObjToUnlocks needs at least characters.Count entries.
            characters[i].updateNeededToUnlock = GamePlayVariables.Instance.ObjToUnlocks[i] == -1;
            characters[i].objectiveNeededToUnlock = GamePlayVariables.Instance.ObjToUnlocks[i];
        }
    }

    public void Init()
    {
        foreach (CharacterSelectable cs in characters)
        {
            cs.OnSetNewCharacterEvent.AddListener(SetNewCharacterGroup);
        }
    }

    public void UnselectAll()
    {
        foreach (CharacterSelectable cs in characters)
        {
            cs.UnSelectCharacter();
        }
    }

    private void SetNewCharacterGroup(CharacterGroupController newCharacterGroupScript)
    {
        OnSetNewCharacterEvent.Invoke(newCharacterGroupScript);
    }

    public void OnGameStart()
    {
        foreach(CharacterSelectable cs in characters)
        {
            if (!cs.Selected)
            {
                cs.DisableCharacterGroup();
            }
            else
            {
                cs.HideCursor();
            }

            cs.DisableButton();
        }
    }

    public void UnlockCharacters(int objDoneCount)
    {
        // The index restarts at 1 on every call and goes up once per character unlocked in this
        // call, so two unlocks leave it at 3.
        GamePlayVariables.Instance.CharacterToUnlockIndex = 1;

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].objectiveNeededToUnlock <= objDoneCount
                && characters[i].locked 
                && !characters[i].updateNeededToUnlock)
            {
                characters[i].Unlock();
                GamePlayVariables.Instance.CharacterToUnlockIndex++;
            }
            else if(objectiveCountTarget == 9999
                && characters[i].locked
                && !characters[i].updateNeededToUnlock)
            {
                objectiveCountTarget = characters[i].objectiveNeededToUnlock;
            }
        }

        // Despite its name, this counts unlocked characters.
        int lockCount = 0;

        foreach(CharacterSelectable cs in characters)
        {
            if (!cs.locked)
            {
                lockCount++;
            }
        }

        // With fewer than two unlocked characters there is nothing to choose, so character 0 is
        // marked as the only playable one.
        if(lockCount >= 2)
        {
            characterSelectionAvaliable = true;
        }
        else
        {
            characters[0].SetOnlyPlayableCharacter();
        }
    }

    public void SetVikingbuttonsNaviguation(Button shopButton, Button startButton)
    {
        // The viking buttons form a vertical chain. Up moves to the next index, down moves to the
        // previous one, and down from character 0 goes to startButton. The list needs at least two
        // characters.
        Navigation nav = characters[0].vikingButton.navigation;

        nav.mode = Navigation.Mode.Explicit;
        nav.selectOnUp = characters[1].vikingButton;
        nav.selectOnDown = startButton;

        characters[0].vikingButton.navigation = nav;

        for (int i = 1; i < characters.Count; i++)
        {
            Navigation nav2 = characters[i].vikingButton.navigation;
            nav2.mode = Navigation.Mode.Explicit;
            nav2.selectOnDown = characters[i - 1].vikingButton;
            // The last character has no higher neighbour, so it keeps whatever selectOnUp its
            // navigation already had.
            if (i < characters.Count - 1)
            {
                nav2.selectOnUp = characters[i + 1].vikingButton;
            }
            characters[i].vikingButton.navigation = nav2;
        }
    }

    public void InitCharacterSelect()
    {
        foreach(CharacterSelectable cs in characters)
        {
            cs.Init();
        }
    }

    /// <summary>
    /// Returns the index of the first selected character. When none is selected it returns 0, which
    /// looks the same as selecting character 0.
    /// </summary>
    public int GetCharacterSelectedIndex()
    {
        for(int i = 0; i < characters.Count; i++)
        {
            if (characters[i].Selected)
                return characters[i].index;
        }
        return 0;
    }
}
