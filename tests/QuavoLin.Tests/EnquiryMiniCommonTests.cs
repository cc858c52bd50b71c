using System;
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// enquiryminicommon's job on MariaDB: the country, state and city lists of the enquiry form, with the
    /// saved address preselected and the dialling codes carried for the contact number.
    /// </summary>
    public class EnquiryMiniCommonTests : IDisposable
    {
        readonly int country, state, city;
        static readonly Random rnd = new Random();

        public EnquiryMiniCommonTests()
        {
            lock (rnd) country = 600000 + rnd.Next(300000);
            state = country; city = country;
            Sql("INSERT INTO CountryMaster (Coma_Id, Coma_Name, Coma_Status, Coma_StdCode) VALUES (@c, 'Testland', 1, '91')");
            Sql("INSERT INTO StateMaster (Stma_StateCode, Stma_StateName, Stma_CountryCode) VALUES (@c, 'North', @c), (@c + 1, 'South', @c)");
            Sql("INSERT INTO CityMaster (Cima_CityCode, Cima_CityName, Cima_StateCode, Cima_CountryCode, Cima_City_StdCode) VALUES (@c, 'Harbour', @c, @c, '22')");
        }

        public void Dispose()
        {
            Sql("DELETE FROM CityMaster WHERE Cima_CountryCode = @c");
            Sql("DELETE FROM StateMaster WHERE Stma_CountryCode = @c");
            Sql("DELETE FROM CountryMaster WHERE Coma_Id = @c");
        }

        void Sql(string sql) { TestDb.Scalar(sql, null, "@c", country); }

        [Fact]
        public void AddressLists_PreselectTheSavedAddressAndCarryDiallingCodes()
        {
            int contactCode = 0;
            string countries = enquiryminicommon.GetCountry(country, ref contactCode);
            Assert.StartsWith("<option value='0'>Select</option>", countries);
            Assert.Contains("<option value='" + country + "' selected=selected  name='91'>Testland</option>", countries);
            Assert.Equal(91, contactCode);

            Assert.Equal("<option value='0'>Select</option><option value='" + state + "' selected=selected>North</option><option value='" + (state + 1) + "'>South</option>",
                enquiryminicommon.GetState(country, state, null));
            Assert.Equal("<option value='0'>Select</option><option value='" + city + "' name='22'>Harbour</option>",
                enquiryminicommon.GetCity(state, 0, null));
        }

        [Fact]
        public void StateFilter_AllAndNotFilledPostDifferentValues()
        {
            Assert.StartsWith("<option value='-1'>All</option><option value='0'>Not Filled</option><option value='" + state + "'>North</option>",
                enquiryminicommon.GetState(true, country, 0, null));
        }
    }
}
