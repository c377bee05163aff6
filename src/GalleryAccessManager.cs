using UnityEngine;

public class GalleryAccessManager : MonoBehaviour
{
    [Tooltip("Button that changes the scene to Galeria")]
    [SerializeField] private GameObject galleryButton;

    // Start is called before the first frame update
    void Start()
    {
        // Set to 1 by SceneControl once a level with 30 or more pairs is finished.
        if(PlayerPrefs.GetInt("GalleryAccess")==1){
            galleryButton.SetActive(true);
        }
    }
}
