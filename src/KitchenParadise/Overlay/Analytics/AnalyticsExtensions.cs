/*
 * Chainable helpers for building analytics parameter collections: each setter writes into the
 * given dictionary or list and returns that same instance, so calls can be strung together, and
 * GetDevtodevParam reads a stored value back as text.
 */
using Foundation.Hawk.Analytics;
using KitchenParadise.Foundation.Unity;
using KitchenParadise.Foundation.Unity.Network;
using KitchenParadise.Game.Core;
using KitchenParadise.Game.DishExperience.Base;
using KitchenParadise.Game.PvP;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KitchenParadise.Overlay.Analytics
{
    public static class AnalyticsExtensions
    {
        public static Dictionary<string, object> SetParam(this Dictionary<string, object> dic, AnalyticsAdjust.ParameterCallback val)
        {
            // The callback runs now, once, and its result replaces any value already stored under
            // paramName.
            dic[val.paramName] = val.callback();
            return dic;
        }

        public static string GetDevtodevParam(this Dictionary<string, object> dic, string key)
        {
            if (dic.ContainsKey(key)) 
            {
                if(key == "gold")
                {
                    // Gold values above 49900 come back as "49900". The stored value must print as
                    // an integer, or int.Parse throws.
                    if(int.Parse(dic[key].ToString()) > 49900)
                    {
                        return "49900";
                    }
                }

                return dic[key].ToString();
            }
            else
                return String.Empty;
        }

        public static Dictionary<T, U> SetParam<T, U>(this Dictionary<T, U> dic, T key, U value)
        {
            dic[key] = value;
            return dic;
        }

        public static List<T> AddKey<T>(this List<T> list, T element)
        {
            list.Add(element);
            return list;
        }
    }
}
