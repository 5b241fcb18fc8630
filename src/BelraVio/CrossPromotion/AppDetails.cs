/*
 * Pairs a promoted game's URL with its icon sprite, both given to the constructor.
 */
using UnityEngine;

namespace BelraVio.CrossPromotion
{
    public class AppDetails
    {
        public string url;
        public Sprite icon;

        public AppDetails(string url, Sprite icon)
        {
            this.url = url;
            this.icon = icon;
        }
    }
}
