#pragma warning disable 1591

namespace PhotoFrameSample {
    
    
    /// <summary>
    /// SlideShowWindow
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class SlideShowWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #line 13 "..\..\SlideShowWindow.xaml"
        internal System.Windows.Controls.Grid slideShowGrid;
        
        #line default
        #line hidden
        
        #line 14 "..\..\SlideShowWindow.xaml"
        internal PhotoFrameSample.PhotoFrame c_photoFrame;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PlumSlideShow;component/slideshowwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\SlideShowWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            return;
            case 2:
            this.slideShowGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.c_photoFrame = ((PhotoFrameSample.PhotoFrame)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
