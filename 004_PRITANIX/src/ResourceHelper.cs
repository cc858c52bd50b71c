/*
 * Reads a file's text inside a try block and returns a string, passing any exception from the read
 * on to the caller.
 */
using System;
using System.IO;

namespace PRITANIX
{
    public class  ResourceHelper
    {
        public string getLocalResource()
        {
            var result = string.Empty;
            try
            {
                string filename = "";
            var file = File.ReadAllText(filename);
        }
            catch (Exception ex )
            {
                throw ex;
            }
            return result;

        }
    }

}
