using System;
using Common;
using Xunit;

namespace CalsaLia.Tests.Common
{
    public class WorkflowTests
    {
        private interface IService
        {
        }

        private interface IUnregistered
        {
        }

        private class Service : IService
        {
        }

        private class Created
        {
        }

        [Fact]
        public void RegisteredInstanceAnswersForItsClassAndInterfaces()
        {
            var service = new Service();
            Workflow.RegisterInstance(service);

            Assert.Same(service, Workflow.Get<Service>());
            Assert.Same(service, Workflow.Get<IService>());
            Assert.True(Workflow.IsInitialized<IService>());
        }

        [Fact]
        public void UnregisteredClassIsCreatedOnceAndUnregisteredInterfaceIsNull()
        {
            Assert.False(Workflow.IsInitialized<Created>());
            var created = Workflow.Get<Created>();

            Assert.NotNull(created);
            Assert.Same(created, Workflow.Get<Created>());
            Assert.Null(Workflow.Get<IUnregistered>());
            Assert.Throws<InvalidOperationException>(() => Workflow.GetOrThrow<IUnregistered>());
        }
    }
}
