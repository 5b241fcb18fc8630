/*
 * Asks a promo server for this app's group name and an enable flag, both keyed by
 * `Application.identifier`. If the group is one of three known names and the flag is "1", it
 * downloads a JSON catalogue and takes the package-id array stored under that group. It then loads
 * one PNG icon per id and rotates the button's sprite and target link every five seconds. Each
 * step starts the next as a coroutine: `GetGroup`, `GetJSON`, `LoadIcons`, `ScheduleButtonAction`.
 * They share `group`, `storeBaseURL`, `CrossPromotionApps`, `totalApps` and `currentIndex`. The
 * button, badge and `CrossButton` stay hidden until the rotation shows an entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using BelraVio.CrossPromotion;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace BelraVio.CrossPromotion
{
    using SimpleJSON;

    public class CrossPromotion : MonoBehaviour
    {
        /// <summary>
        /// Cleared and refilled by `LoadIcons` on each load, then read by index in the rotation.
        /// </summary>
        public List<AppDetails> CrossPromotionApps = new List<AppDetails>();

        String googleStoreBaseURL = "https://play.google.com/store/apps/details?id=";
        String appStoreBaseURL = string.Empty;
        /// <summary>
        /// Prefix joined to each package id to form its store link, and to this app's own id for
        /// the self-check in the rotation.
        /// </summary>
        String storeBaseURL;

        /// <summary>
        /// Base for every request; the two controller names end in a query key, so the identifier
        /// becomes its value.
        /// </summary>
        String baseURL = "promo-server.example/CrossPromotion/";
        String packagesURL = "MoreApps.json";
        String groupsControllerName = "GroupsController.php?unique_identifier=";
        String enableControllerName = "EnableController.php?unique_identifier=";
        String iconsExtention = ".png";
        String iconsURL = "Icons/";

        Texture2D texture;
        int currentIndex;
        string currentURL;
        int totalApps;
        string platform;
        Image btnImage;
        public Image Bagde;
        string group;
        string IsEnabled;
        String groupName1 = "Group1";
        String groupName2 = "Group2";
        String groupName3 = "Group3";
        public GameObject CrossButton;

        public void Awake()
        {
            // `Awake` runs before `OnEnable`, so `storeBaseURL` is set before the request chain
            // needs it.
            platform = "Android";
            storeBaseURL = googleStoreBaseURL;
        }

        public void OnEnable()
        {
            // Removing the listener first keeps repeated enables from registering `OnClick` more
            // than once.
            GetComponent<Button>().onClick.RemoveListener(OnClick);
            GetComponent<Button>().onClick.AddListener(OnClick);
            btnImage = GetComponent<Image>();
            GetApps();
            GetComponent<Image>().enabled = false;
            Bagde.GetComponent<Image>().enabled = false;
            if (CrossButton)
            {
                CrossButton.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        void GetApps()
        {
            try
            {
                StartCoroutine(GetGroup());
            }
            catch (WebException e)
            {
                Debug.Log(e.Message);
            }
        }

        IEnumerator GetGroup()
        {
            UnityWebRequest www = UnityWebRequest.Get(baseURL + groupsControllerName + Application.identifier);
            UnityWebRequest www2 = UnityWebRequest.Get(baseURL + enableControllerName + Application.identifier);

            // The requests run one after the other; the second is sent only after the first
            // finishes.
            yield return www.SendWebRequest();
            yield return www2.SendWebRequest();

            // A failure in either request ends the chain here, so nothing is ever shown.
            if (www.isNetworkError || www.isHttpError || www2.isNetworkError || www2.isHttpError)
            {
                Debug.Log(www.error + www2.error);
            }
            else
            {

                group = www.downloadHandler.text;
                IsEnabled = www2.downloadHandler.text;
                print(IsEnabled);
                print(group);
               
                if (group == groupName1 || group == groupName2 || group == groupName3)
                {
                    // Only the exact text "1" continues; any other reply, such as "0", stops
                    // without a log.
                    if (IsEnabled == "1")
                    {
                        StartCoroutine(GetJSON());
                    }
                   
                }
                else
                {
                    Debug.Log("PackageName Missmatch");
                }


            }
        }

        IEnumerator GetJSON()
        {
            UnityWebRequest www = UnityWebRequest.Get(baseURL + packagesURL);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                string jsonString = www.downloadHandler.text;

                var JSONObject = JSON.Parse(jsonString);

                // The catalogue is expected to be an object whose keys are group names, each
                // holding an array of package ids.
                var node = JSONObject[group];

                StartCoroutine(LoadIcons(node, group));
            }
        }

        IEnumerator LoadIcons(JSONNode jsonNode, string Group)
        {


            // Provisional value; it is replaced by the loaded count after the loop.
            totalApps = jsonNode.Count;
            CrossPromotionApps.Clear();

            for (int i = 0; i < jsonNode.Count; i++)
            {
                UnityWebRequest www = UnityWebRequest.Get(baseURL + iconsURL + jsonNode[i] + iconsExtention);
                // Skipping this app's own id keeps it from promoting itself.
                if (Application.identifier == jsonNode[i])
                    continue;

                else

                {
                    yield return www.SendWebRequest();

                    // `LoadImage` resizes the texture to the decoded image, and a failed decode
                    // drops that entry.
                    texture = new Texture2D(100, 100);
                    if (!texture.LoadImage(www.downloadHandler.data)) continue;
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));

                    CrossPromotionApps.Add(new AppDetails(storeBaseURL + jsonNode[i], sprite));
                }
            }

            // Counts only entries whose icons decoded, so it can be lower than the array length.
            totalApps = CrossPromotionApps.Count;
           
            // A count above zero keeps the modulo in the
            // rotation from dividing by zero.
            if (totalApps > 0)
            {

                StartCoroutine(ScheduleButtonAction());
            }
        }

        IEnumerator ScheduleButtonAction()
        {
            // Runs for as long as the object stays active, stepping to the next entry every five
            // seconds.
            while (true)
            {
                // An entry whose link equals this app's own store link is not shown, but the index
                // still advances past it.
                if (storeBaseURL + Application.identifier != CrossPromotionApps[currentIndex % totalApps].url)
                {
                    GetComponent<Image>().enabled = true;
                    Bagde.GetComponent<Image>().enabled = true;
                    if (CrossButton)
                    {
                        CrossButton.SetActive(true);
                    }
                    btnImage.gameObject.GetComponent<Animation>().Play("IconAnim");
                    btnImage.sprite = CrossPromotionApps[currentIndex].icon;
                    currentURL = CrossPromotionApps[currentIndex % totalApps].url;
                }
                currentIndex++;
                // Wraps the index; with three apps it goes 0, 1, 2, 0.
                currentIndex = currentIndex % totalApps;
                yield return new WaitForSeconds(5f);
            }
        }

        public void OnClick()
        {

            // Opens whichever link the rotation set most recently.
            Application.OpenURL(currentURL);

        }
    }
}
