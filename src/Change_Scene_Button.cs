/*
 * Button handlers that load a scene by name, optionally calling Save first, or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using static Static;

public class Change_Scene_Button : MonoBehaviour
{

    public void Change_Scene_Save(string scene){
        Save();
        SceneManager.LoadScene(scene);
    }

    public void Change_Scene(string scene){
        SceneManager.LoadScene(scene);
    }

    public void Quit(){
        Debug.Log("Exit");
        Application.Quit();
    }
}
