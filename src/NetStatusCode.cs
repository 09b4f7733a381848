/*
 * Static lookup from numeric status codes to message strings. The table starts empty and is filled
 * through set(key, value), which adds a new code or overwrites an existing one.
 */
using System.Collections.Generic;


    public static class NetStatusCode
    {
        private static Dictionary<int, string> mStatusCode;
        
        static NetStatusCode()
        {
            mStatusCode = new Dictionary<int, string>();
        }
        /// <summary>
        /// 根据状态码获得状态
        /// </summary>
        public static string get(int key)
        {
            // Throws KeyNotFoundException for a code that was never set, while the two-argument
            // get returns its default instead.
            return mStatusCode[key];
        }
        /// <summary>
        /// 根据状态码获得状态
        /// </summary>
        public static string get(int key,string defualtStr)
        {
            string rtnStr = defualtStr;
            string result = string.Empty;
            if (mStatusCode.TryGetValue(key,out result))
            {
                rtnStr = result;
            }
            return rtnStr;
        }


        /// <summary>
        /// 添加对应的返回码和信息
        /// </summary>
        public static void set(int key, string value)
        {
            string result = string.Empty;
            if (mStatusCode.TryGetValue(key, out result))
            {
                mStatusCode[key] = value;
            }
            else
            {
                mStatusCode.Add(key, value);
            }
        }

        public static void set()
        {
        }
    }
