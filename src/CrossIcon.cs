using UnityEngine;
using UnityEngine.UI;


public class CrossIcon : MonoBehaviour
{
    public GameObject IConPanel;
    public GameObject CrossButton;

    
 
    // Start is called before the first frame update
   
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        
    }

    public void CrossWork()
    {
        
        IConPanel.SetActive(false);

        CrossButton.SetActive(false);

        // OnWork is looked up by name, so renaming it stops both objects reappearing after eight
        // seconds.
        Invoke("OnWork", 8.0f);

    }
    public void OnWork()
    {
        
        IConPanel.SetActive(true);
        CrossButton.SetActive(true);

    }
}
