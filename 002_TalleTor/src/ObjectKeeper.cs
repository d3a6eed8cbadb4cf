/*
 * Saves an object to a file with the SOAP formatter and loads it back, turning failures into
 * UserException.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;

namespace TalleTor {
    public static class ObjectKeeper {
        //Сохранить объект obj в файл fileName
        public static void Save(object obj, string fileName) {
            // A null object is ignored without an error, and no file is created.
            if (obj != null) {
                try {
                    // File.Create overwrites an existing file; errors from it or from serializing
                    // are rethrown with the original message appended.
                    using (Stream fStream = File.Create(fileName)) {
                        SoapFormatter sFormat = new SoapFormatter();
                        sFormat.Serialize(fStream, obj);
                    }
                } catch (Exception e) {
                    throw new UserException("Не удалось сохранить объект. Текст ошибки: " + e.Message);
                }
            }
        }

        //Загружает объект из файла
        public static object Load(string fileName) {
            if (File.Exists(fileName)) {
                // The file is opened before the try, so an error while opening is not wrapped; the
                // finally closes the stream whether deserializing succeeds or fails.
                Stream fStream = File.OpenRead(fileName);
                SoapFormatter sFormat = new SoapFormatter();
                try {
                    return sFormat.Deserialize(fStream);
                } catch {
                    throw new UserException("Файл профиля некорректен");
                } finally {
                    fStream.Close();
                }
            } else {
                throw new UserException("Файл не найден");
            }
        }
    }
}
