using UnityEngine;
using UnityEngine.UI;
using BelraVio.CrossPromotion;
public class CheckIntenet : MonoBehaviour
{
   
    public GameObject Panel;
    public CrossPromotion Scr;
    bool flag;
    // Start is called before the first frame update
    void Start()
    {
        flag = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, so the panel returns as soon as any carrier or local-network
        // reachability comes back.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
         
            Panel.SetActive(false);
           
        }
        
        else
        {
            Panel.SetActive(true);
        }
    }
}
