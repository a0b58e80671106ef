/*
 * Holds the state of a collapsible section for binding. The control is its own DataContext, so its
 * markup can bind to Title and IsExPanded, and both setters raise PropertyChanged. OnHeaderClick
 * flips IsExPanded, but only while EnableCollapsed is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Serialization;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 自定义的折叠控件。
    /// </summary>
    public class MyExpanderControl : UserControl, INotifyPropertyChanged
    {
        private string title;
        private Boolean isExpanded;
        //应用于绑定
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when no handler is attached,
        /// for example before any binding exists.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 是否允许折叠。
        /// </summary>
        public Boolean EnableCollapsed
        {
            get { return enableCollapsed; }
            set { enableCollapsed = value; }
        }
        /// <summary>
        /// Defaults to true, so a header click toggles the section unless collapsing is turned off.
        /// </summary>
        private Boolean enableCollapsed = true;
        /// <summary>
        /// 构造控件。
        /// </summary>
        public MyExpanderControl()
        {
            // Makes bindings in this control's own markup resolve against its own properties
            // rather than an inherited DataContext.
            this.DataContext = this;
        }
        /// <summary>
        /// 标题。
        /// </summary>
        public string Title { 
            set { title = value; OnPropertyChanged("Title"); }
            get { return title; }
        }

        /// <summary>
        /// 展开否。
        /// </summary>
        public Boolean IsExPanded
        {
            set { isExpanded = value; OnPropertyChanged("IsExPanded"); }
            get { return isExpanded; }
        }
        //事件发生函数
        public void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            if (enableCollapsed)
            {
                // Goes through the property setter so the change notification reaches bound
                // elements.
                IsExPanded = !IsExPanded;
            }
        }
    }
}
