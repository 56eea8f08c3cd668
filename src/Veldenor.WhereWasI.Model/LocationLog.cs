/*
 * Describes one stored location reading (latitude, longitude and creation time) as a LINQ to SQL
 * table row, with each property read and written through the Entity base class.
 */
using System;
using System.Windows;
using Veldenor.Infra.DM;
using System.Data.Linq.Mapping;

namespace Veldenor.WhereWasI.Model
{
    [Table]
    public class LocationLog : Entity
    {
        /// <summary>
        /// The database assigns Id when the row is inserted, so callers need not set it first.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return GetValue(() => Id); }
            set { SetValue(() => Id, value); }
        }
        [Column]
        public double Latitude
        {
            get { return GetValue(() => Latitude); }
            set { SetValue(() => Latitude, value); }
        }
        [Column]
        public double Longitude
        {
            get { return GetValue(() => Longitude); }
            set { SetValue(() => Longitude, value); }
        }
        [Column]
        public DateTime Created
        {
            get { return GetValue(() => Created); }
            set { SetValue(() => Created, value); }
        }
    }
}
