using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GalriDor
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            try { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
            catch (Exception ex) { }
        }

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        protected T Get<T>([CallerMemberName] string name = null) => _values.TryGetValue(name, out var value) ? (T)value : default(T);
        protected void Set(object value, [CallerMemberName] string name = null) { _values[name] = value; RaisePropertyChanged(name); }
    }
}
