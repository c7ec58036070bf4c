/*
 * Shows the player's orb currency in a label.
 */
using UnityEngine;

public class CurrencyLabel : MonoBehaviour
{
    //-------------------------------------------------------------------------------
    // Public Vars
    //-------------------------------------------------------------------------------

    public UILabel Label;

    //-------------------------------------------------------------------------------
    // Events
    //-------------------------------------------------------------------------------

    void OnEnable()
    {
        // Read once per enable, so the text does not follow later balance changes until the object
        // is enabled again.
        Label.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
    }
}
