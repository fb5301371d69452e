/*
 * Checks that TournamentsPlacesData turns finishing places into percentages of all places, rounded
 * to one decimal.
 */
using ZenreVex.DataModel;
using Xunit;

namespace CalsaLia.Tests.DataModel
{
    public class TournamentsPlacesDataTests
    {
        [Fact]
        public void PlacePercentsAreRoundedToOneDecimal()
        {
            var data = new TournamentsPlacesData { PlaceCounts = new int[12] };

            data.AddPlace(1).AddPlace(2).AddPlace(2).AddPlace(15);

            Assert.Equal((25, 50, 25), (data.Places1st, data.Places2st, data.Places11Higher));
            data.AddPlace(3).AddPlace(3);
            // After six places: 1/6 = 16.7% and 2/6 = 33.3%.
            Assert.Equal((16.7, 33.3), (data.Places1st, data.Places3st));
        }
    }
}
