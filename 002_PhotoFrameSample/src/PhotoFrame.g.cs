#pragma warning disable 1591

namespace PhotoFrameSample {
    
    
    /// <summary>
    /// PhotoFrame
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public partial class PhotoFrame : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 12 "..\..\PhotoFrame.xaml"
        internal System.Windows.Controls.Grid mainGrid;
        
        #line default
        #line hidden
        
        #line 14 "..\..\PhotoFrame.xaml"
        internal System.Windows.Controls.Image c_image1;
        
        #line default
        #line hidden
        
        #line 15 "..\..\PhotoFrame.xaml"
        internal System.Windows.Controls.Image c_image2;
        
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
            System.Uri resourceLocater = new System.Uri("/PlumSlideShow;component/photoframe.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\PhotoFrame.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.mainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.c_image1 = ((System.Windows.Controls.Image)(target));
            return;
            case 3:
            this.c_image2 = ((System.Windows.Controls.Image)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
