// Stand-in for the ad network's SDK (not an ad service): init keeps the context it was handed
// and logs that the SDK started with it; it shows no ads.
using UnityEngine;

namespace ru.system7a.sdk
{
    public static class MobileAdsSdk
    {
        public static object context;

        public static void init(object context)
        {
            MobileAdsSdk.context = context;
            Debug.Log("MobileAdsSdk started with " + context);
        }
    }
}
