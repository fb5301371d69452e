using System;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    // Editor of a formula over a player's stats, e.g. "[Fold preflop] < 70": each stat is
    // a saved filter named in brackets, as ExpressionHelper evaluates it.
    public class StatisticalExpressionViewModel : ViewModelBase<string>
    {
        private string _value;
        private bool _isVerified;

        public StatisticalExpressionViewModel(string model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        // The formula must give true or false rather than a number.
        public bool ShouldBeBoolean { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                IsVerified = false;
                RaisePropertyChanged();
            }
        }

        public bool IsVerified
        {
            get => _isVerified;
            private set
            {
                _isVerified = value;
                RaisePropertyChanged();
            }
        }

        public RelayCommand VerifyCommand => new RelayCommand(Verify);

        public override void SetModel(string model)
        {
            base.SetModel(model);
            Value = model;
        }

        public override string GetModel(string model)
        {
            return Value;
        }

        // Each stat it names is a saved filter, and it computes, to the right kind of value, when
        // every stat is 1.
        private void Verify()
        {
            var names = ExpressionHelper.GetStatNames(Value).ToList();
            var filters = Workflow.Get<Repository<Filter>>().ListObjects;
            if (names.Any(name => filters.All(x => x.Name != name)))
            {
                IsVerified = false;
                return;
            }
            try
            {
                var expression = new NCalc.Expression(Value);
                foreach (var name in names)
                    expression.Parameters[name] = 1.0;
                var result = expression.Evaluate();
                IsVerified = ShouldBeBoolean ? result is bool : !(result is bool);
            }
            catch (Exception)
            {
                IsVerified = false;
            }
        }
    }
}
