/*
 * Controls the menu's login buttons: ShowLoginButtons shows the guest, Facebook and Google Play
 * buttons and keeps Game Center hidden.
 */
using UnityEngine;

public class Login : MonoBehaviour {
    

    public GameObject BtnGuestLogin;
    public GameObject BtnFacebookLogin;
    public GameObject BtnGameCenterLogin;
    public GameObject BtnGooglePlayLogin;

    public void ShowLoginButtons() {
        BtnGuestLogin.SetActive(true);
        BtnFacebookLogin.SetActive(true);
        BtnGameCenterLogin.SetActive(false);
        BtnGooglePlayLogin.SetActive(true);
    }
}
