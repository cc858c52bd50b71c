/*
 * Holds a success flag, a message and a list of response items, and LocalizeResult can swap the
 * message and string items for local resources of the page at VirtualUrl.
 */
using System.Collections.Generic;


namespace AldeRix.QuavoLin
{
    [System.Serializable]
    public class JsonResult
    {
        public bool isSuccess { get; set; }
        public string message { get; set; }
        public List<object> response { get; set; }

        public JsonResult()
        {
            response = new List<object>();
        }


        /// <summary>
        /// Each text is used as its own resource key and is replaced only when the lookup is
        /// non-empty, so unmatched keys keep their text. Items not exactly of type string are left
        /// as they are.
        /// </summary>
        public void LocalizeResult(string VirtualUrl)
        {
            if (!string.IsNullOrEmpty(System.Convert.ToString(System.Web.HttpContext.GetLocalResourceObject(VirtualUrl, message))))
                message = System.Convert.ToString(System.Web.HttpContext.GetLocalResourceObject(VirtualUrl, message));

            for (int i = 0; i < response.Count; i++)
            {
                if (response[i].GetType() == typeof(string))
                {
                    if (!string.IsNullOrEmpty(System.Convert.ToString(System.Web.HttpContext.GetLocalResourceObject(VirtualUrl, System.Convert.ToString(response[i])))))
                        response[i] = System.Convert.ToString(System.Web.HttpContext.GetLocalResourceObject(VirtualUrl, System.Convert.ToString(response[i])));
                }
            }
        }
    }
}
