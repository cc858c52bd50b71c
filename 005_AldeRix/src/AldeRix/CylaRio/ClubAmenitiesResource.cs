/*
 * Amenity flags as 33 public nullable bool fields, not properties. Each can be true, false or
 * null, and null is what it holds until assigned. Code that reflects only over properties will not
 * see these fields.
 */
using System;

namespace AldeRix.CylaRio
{
    public class ClubAmenitiesResource
    {
        
        /// <summary>
        /// Null here is a third state, distinct from false.
        /// </summary>
        public Nullable<bool> Has24HourAccess;
        public Nullable<bool> Has24HourSecurity;
        public Nullable<bool> HasAnywhereClubAccess;
        public Nullable<bool> HasBike;
        public Nullable<bool> HasClasses;
        public Nullable<bool> HasClimbers;
        public Nullable<bool> HasConvenientParking;
        public Nullable<bool> HasCross;
        public Nullable<bool> HasDaycare;
        public Nullable<bool> HasHealthcare;
        public Nullable<bool> HasElliptical;
        public Nullable<bool> HasExpresso;
        public Nullable<bool> HasFitnessOnRequest;
        public Nullable<bool> HasFreeWeights;
        public Nullable<bool> HasGroupEx;
        public Nullable<bool> HasHDTV;
        public Nullable<bool> HasHammer;
        public Nullable<bool> HasIntek;
        public Nullable<bool> HasIronGrip;
        public Nullable<bool> HasLifeFitness;
        public Nullable<bool> HasNautilus;
        public Nullable<bool> HasPlate;
        public Nullable<bool> HasPrecor;
        public Nullable<bool> HasPrivateRestrooms;
        public Nullable<bool> HasRacks;
        public Nullable<bool> HasSelector;
        public Nullable<bool> HasShower;
        public Nullable<bool> HasTanning;
        public Nullable<bool> HasStarTrac;
        public Nullable<bool> HasTheater;
        public Nullable<bool> HasTraining;
        public Nullable<bool> HasTreadmill;
        public Nullable<bool> HasWellness;
    }
}
