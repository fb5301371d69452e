using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class RelayCommandTests
    {
        [Fact]
        public void CanExecuteFollowsThePredicateAndExecuteRunsTheAction()
        {
            var allowed = false;
            var runs = 0;
            var command = new RelayCommand(() => runs++, () => allowed);

            Assert.False(command.CanExecute(null));
            allowed = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);

            Assert.Equal(1, runs);
            Assert.True(new RelayCommand(() => { }).CanExecute(null));
        }
    }
}
