/*
 * Pairs a question id with an int response code.
 */
namespace CylaRio
{
   public class Parq
    {
       public int parq_questionid{get;set;}
       public int parq_response{get;set;}
    }
}
