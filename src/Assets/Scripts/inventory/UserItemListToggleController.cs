/*
 * One category tab of the item popup. Awake sets the label text from type. On enable, the CityItem
 * tab is switched on; on disable, every tab is switched off. Switching a tab on highlights its
 * label and tells the popup which category was chosen; switching it off restores the saved label
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserItemListToggleController : MonoBehaviour
{
    public UserItemListPopupController userItemPopup;
    public UserItemToggleType type;
    public Text typeName;
    private Color defaultTextColor;
    private readonly Color TEXT_COLOR_SELECTED = new Color(1.0f, 0.99607843f, 0.8745098f, 1.0f);

    private void Awake()
    {
        string name = string.Empty;
        // A type not listed here leaves the label as an empty string.
        switch (type)
        {
            case UserItemToggleType.CityItem:
                name = "特産物";
                break;
            case UserItemToggleType.RuinItem:
                name = "遺物";
                break;
            case UserItemToggleType.ProductItem:
                name = "その他";
                break;
            default:
                break;
        }
        typeName.text = name;
    }

    private void OnEnable()
    {
        // The color is saved before isOn is set, so it holds the label color from before this tab
        // is selected. OnChangeValue(false) restores that color.
        defaultTextColor = typeName.color;
        if(type == UserItemToggleType.CityItem)
        {
            GetComponent<Toggle>().isOn = true;
        }
    }

    private void OnDisable()
    {
        // Switching off on disable lets the next enable start again from the CityItem tab alone.
        GetComponent<Toggle>().isOn = false;
    }

    public void OnChangeValue(bool isOn)
    {
        if (isOn)
        {
            typeName.color = TEXT_COLOR_SELECTED;
            userItemPopup.OnSelectUserItemToggle(type);
        }
        else
        {
            typeName.color = defaultTextColor;
        }
    }
}
