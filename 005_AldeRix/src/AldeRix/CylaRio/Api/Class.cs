/*
 * Describes one scheduled class: its purpose, time span, tenant, room, status, capacity limits,
 * and the members, hosts and tenant admin attached to it. The constructor creates both lists
 * empty, so members and hosts can be added without a null check, while tenantadmin stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace AldeRix.CylaRio.Api
{
    public class Class
    {
        public Class()
        {
            classmembers = new List<ClassMembers>();
            classhosts = new List<ClassHosts>();
        }
        public long classid { get; set; }
        public long purposeid { get; set; }
        public string purposename { get; set; }
        public DateTime startdate { get; set; }
        public DateTime enddate { get; set; }
        public int tenantid { get; set; }
        /// <summary>
        /// roomid, roomname, maxcapacity, maxwaitlist and trackmode are public fields, not
        /// properties, so code that reflects only over properties skips them.
        /// </summary>
        public int roomid;
        public string roomname;
        public string classstatus { get; set; }
        public int maxcapacity;
        public int maxwaitlist;
        public string trackmode;
        public List<ClassMembers> classmembers { get; set; }
        public List<ClassHosts> classhosts { get; set; }
        public TenantAdmin tenantadmin { get; set; }
    }
    public class ClassMembers
    {
        public int memberid { get; set; }
        public byte statusid { get; set; }
    }
    public class ClassHosts
    {
        public int hostid { get; set; }
    }
}
