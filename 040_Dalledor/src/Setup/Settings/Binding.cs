/*
 * Ties two settings together so that a change to either one is written into the other. Push
 * converts from source to target and Pull from target to source. Both ValueChanged handlers and
 * Sync share one lock and an _updating flag. Construction subscribes to both settings, and the
 * concrete classes then call Sync, which sets the source from the target. Dispose unsubscribes,
 * while the finalizer path leaves the settings untouched.
 */
using System;

namespace Dalledor.Setup.Settings
{
    #region Abstract

    /// <summary>
    /// Abstract binding for two settings. 
    /// "Fully" bidirectional: update properly both source and target.
    /// </summary>
    public abstract class BaseBidirectionalBinding<TSourceValue, TTargetValue> : ISettingBinding
    {
        #region Fields

        private Boolean _updating;
        private readonly Object _sync = new Object();

        #endregion

        #region Protected

        protected BaseBidirectionalBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting)
        {
            Verify.Argument.IsNotNull(sourceSetting, "sourceSetting");
            Verify.Argument.IsNotNull(targetSetting, "targetSetting");
            // The two settings must be distinct objects, compared by reference.
            Verify.Argument.IsFalse(sourceSetting == targetSetting, "targetSetting");

            SourceSetting = sourceSetting;
            TargetSetting = targetSetting;

            SourceSetting.ValueChanged += OnSourceSettingValueChanged;
            TargetSetting.ValueChanged += OnTargetSettingValueChanged;
        }

        ~BaseBidirectionalBinding()
        {
            Dispose(false);
        }

        protected void Sync()
        {
            lock (_sync)
            {
                // Sync copies only from target to source, so after it runs the source holds Pull
                // of the target's value.
                if (!_updating)
                {
                    _updating = true;
                    SourceSetting.Value = Pull(TargetSetting.Value);
                    _updating = false;
                }
            }
        }

        #endregion

        #region Push / Pull

        protected abstract TTargetValue Push(TSourceValue value);
        protected abstract TSourceValue Pull(TTargetValue value);

        #endregion

        #region Event handlers

        private void OnSourceSettingValueChanged(Object sender, ValueChangedEventArgs<TSourceValue> e)
        {
            lock (_sync)
            {
                // A handler's write can make the other setting raise ValueChanged on the same
                // thread. The lock is re-entrant, so that nested handler enters, sees _updating
                // and returns, and the change travels only once. For example, setting the source
                // to 5 writes Push(5) into the target, and the target's event then returns early.
                if (!_updating)
                {
                    _updating = true;
                    try
                    {
                        TargetSetting.Value = Push(e.NewValue);
                    }
                    finally
                    {
                        // Resetting the flag in finally means a throwing Push cannot leave
                        // _updating set and block every later change.
                        _updating = false;
                    }
                }
            }
        }

        private void OnTargetSettingValueChanged(Object sender, ValueChangedEventArgs<TTargetValue> e)
        {
            lock (_sync)
            {
                if (!_updating)
                {
                    _updating = true;
                    try
                    {
                        SourceSetting.Value = Pull(e.NewValue);
                    }
                    finally
                    {
                        _updating = false;
                    }
                }
            }
        }

        #endregion

        #region Properties

        protected ISetting<TSourceValue> SourceSetting { get; }
        protected ISetting<TTargetValue> TargetSetting { get; }

        #endregion

        #region ISettingBinding

        public IGeneralSetting Source
        {
            get { return SourceSetting; }
        }

        public IGeneralSetting Target
        {
            get { return TargetSetting; }
        }

        public BindingDirection Direction
        {
            get { return BindingDirection.Bidirectional; }
        }

        #endregion

        #region IDisposable

        protected virtual void Dispose(Boolean disposing)
        {
            // Handlers are removed only on an explicit Dispose; from the finalizer the referenced
            // settings are left alone.
            if (disposing)
            {
                SourceSetting.ValueChanged -= OnSourceSettingValueChanged;
                TargetSetting.ValueChanged -= OnTargetSettingValueChanged;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize skips the finalizer because the handlers have already been removed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    #endregion
    
    /// <summary>
    /// 'Trivial' binding between two settings of the same type.
    /// </summary>
    public class BidirectionalBinding<T> : BaseBidirectionalBinding<T, T>
    {
        public BidirectionalBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting)
            : base(sourceSetting, targetSetting)
        {
            // With identity Push and Pull, construction copies the target's value into the source
            // unchanged.
            Sync();
        }

        protected override T Push(T value)
        {
            return value;
        }

        protected override T Pull(T value)
        {
            return value;
        }
    }
    
    /// <summary>
    /// Bidirectional binding that allow to implement custom logic of value conversion.
    /// </summary>
    public sealed class BidirectionalBinding<TSourceValue, TTargetValue> : BaseBidirectionalBinding<TSourceValue, TTargetValue>
    {
        private readonly PullDelegate<TSourceValue, TTargetValue> _pull;
        private readonly PushDelegate<TSourceValue, TTargetValue> _push;

        public BidirectionalBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting, PullDelegate<TSourceValue, TTargetValue> pullFunc, PushDelegate<TSourceValue, TTargetValue> pushFunc)
            : base(sourceSetting, targetSetting)
        {
            Verify.Argument.IsNotNull(pullFunc, "pullFunc");
            Verify.Argument.IsNotNull(pushFunc, "pushFunc");

            _pull = pullFunc;
            _push = pushFunc;

            // Sync runs only after both delegates are stored, because it calls Pull, which uses
            // _pull.
            Sync();
        }

        protected override TSourceValue Pull(TTargetValue value)
        {
            return _pull(value);
        }

        protected override TTargetValue Push(TSourceValue value)
        {
            return _push(value);
        }
    }
}
