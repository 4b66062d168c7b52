// Stand-in for SeganX's in-game debug console: a command is a static method that carries
// ConsoleAttribute, run with the words the player typed converted to its parameter types.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SeganX
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ConsoleAttribute : Attribute
    {
        public readonly string category;
        public readonly string name;

        public ConsoleAttribute(string category, string name)
        {
            this.category = category;
            this.name = name;
        }
    }

    public static class Console
    {
        public static void Execute(string category, string name, params string[] args)
        {
            var method = typeof(Console).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttribute<ConsoleAttribute>() is ConsoleAttribute c && c.category == category && c.name == name);
            if (method == null)
            {
                Debug.LogErrorFormat("No console command {0} {1}", category, name);
                return;
            }
            var parameters = method.GetParameters();
            method.Invoke(null, parameters.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
