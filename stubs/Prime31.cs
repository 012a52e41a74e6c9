// Stand-in for the Prime31 plugin base (not the plugin itself): the manager base that puts a manager on a
// GameObject kept across scene loads, so native messages reach it, and toJson handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
    public abstract class AbstractManager : MonoBehaviour
    {
        public static void initialize(Type type)
        {
            var managerObject = new GameObject(type.Name);
            managerObject.AddComponent(type);
            DontDestroyOnLoad(managerObject);
        }
    }

    public static class DictionaryJsonExtensions
    {
        public static string toJson(this Dictionary<string, string> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary);
        }
    }
}
