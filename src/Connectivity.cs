/*
 * Reports whether an HTTP read of a public web page opens, returning false on any exception.
 */
using System.Net;
using UnityEngine;

public class Connectivity
{
    public static bool Check()
    {
        try
        {
            using (var client = new WebClient())
            using (var stream = client.OpenRead("http://www.google.com"))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }
}
