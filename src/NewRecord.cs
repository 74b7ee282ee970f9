/*
 * On each enable, shows the new-record label or else the best label and amount, then clears the
 * flag so the next showing reverts.
 */
using UnityEngine;

public class NewRecord : MonoBehaviour {

    public GameObject bestLabel;
    public GameObject newRecordLabel;
    public GameObject ammount;
    bool first;

    private void OnEnable()
    {
        bestLabel.SetActive(!GameController.instance.newRecord);
        ammount.SetActive(!GameController.instance.newRecord);
        newRecordLabel.SetActive(GameController.instance.newRecord);
        GameController.instance.newRecord = false;
    }
    
}
