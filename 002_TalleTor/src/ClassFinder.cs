using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.IO;

namespace TalleTor
{
    /*	Класс выполняет поиск всех классов в библиотеках, реализующих интерфейс "findClass".  Библиотечные файлы ищутся в каталоге "path".
     */
    public class ClassFinder
    {
        //Коллекция с найдеными типами
        private Collection<Type> ATypes;
        /*	Конструктор
         * findClass	-	имя класса
         * path			-	стартовый каталог поиска
         * verticalSeek	-	True - поиск библиотек будет осуществляться в стартовом каталоге и его подкаталогах
         */
        public ClassFinder(string findClass, string path, bool verticalSeek)
        {
            ATypes = new Collection<Type>();
            string[] userFiles;
            if (verticalSeek)
            {
                // Subdirectories are searched recursively. The same library found in several
                // folders may add its types more than once.
                userFiles = Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories);
            }
            else
            {
                userFiles = Directory.GetFiles(path, "*.dll");
            }
            Assembly parsingAs;
            Type[] parsingTypes;
            object parsingObject;
            foreach (string file in userFiles)
            {
                // Files that are not loadable assemblies, or whose types cannot all be loaded, are
                // silently skipped as a whole.
                try
                {
                    parsingAs = Assembly.LoadFrom(file);
                    parsingTypes = parsingAs.GetTypes();
                    foreach (Type T in parsingTypes)
                    {
                        //Тип, экземпляр которого не создаётся, пропускается, поиск в библиотеке продолжается
                        try
                        {
                            // CreateInstance needs a public parameterless constructor. Abstract or
                            // constructor-less types throw, or give null so GetType fails; the
                            // empty catch skips such types.
                            parsingObject = parsingAs.CreateInstance(T.FullName);
                            // GetInterface matches by interface name, so findClass must name an
                            // interface. The created instance is only tested and then discarded.
                            if (parsingObject.GetType().GetInterface(findClass) != null)
                            {    //При нахождении реализующих интерфейс классов, данные добавляются в коллекцию

                                ATypes.Add(T);
                            }
                        }
                        catch
                        {
                        }

                    }
                }
                catch
                {
                }
            }
        }
        //Получить коллекцию с найдеными типами
        public Collection<Type> Types
        {
            get { return ATypes; }
        }
    }
}
