/*
 * Component whose Start and Update do no work.
 */
using UnityEngine;

public class SettingPopupUIScript : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }

}
