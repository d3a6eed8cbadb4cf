/*
 * Builds a name from an underscore, the value, another underscore and a new GUID with its hyphens
 * made underscores.
 */
using System;

namespace TalleTor
{
    public static class UniqueName
    {
        //Получить уникальное имя
        public static string GetName(string value)
        {
            return "_" + value + "_" + Guid.NewGuid().ToString().Replace("-", "_");
        }
    }
}
