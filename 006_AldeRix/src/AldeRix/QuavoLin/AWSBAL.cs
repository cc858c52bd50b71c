/*
 * Forwards an ApiNotification to AWSDAL to store it or send it. If the call throws, the exception
 * is swallowed and the method returns its default instead: 0 for the insert, an empty string for
 * the send.
 */
using System;
using AldeRix.CylaRio;
using AldeRix.VelneVik;

namespace AldeRix.QuavoLin
{
    public class AWSBAL
    {
        public static long InsertNotificationDetail(ApiNotification obj)
        {
            long inssertstatus = 0;          
            try 
            {              
                inssertstatus = AWSDAL.InsertNotificationDetail(obj);
            }            
            catch (Exception)
            {
            }
            return inssertstatus;
        }

        public static string SendNotificaion(ApiNotification obj)
        {
            string status = "";
            try
            {
                status = AWSDAL.SendNotification(obj);
            }
            catch (Exception)
            {
            }
            return status;
        }
    }
}
