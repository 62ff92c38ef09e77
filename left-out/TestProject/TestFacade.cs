namespace TestProject
{
    class TestFacade : Cybelor.EvraRen.MVC.Patterns.Facade
    {
        /// <summary>
        /// Protected, so instances come only from the static constructor or subclasses.
        /// </summary>
        protected TestFacade() { }


        /// <summary>
        /// Static constructor, intializes instance
        /// </summary>
        static TestFacade()
        {
            //Initialize Controller Here
            m_instance = new TestFacade();
        }

        //Returns Instance of the Controller
        public static TestFacade GetInstance()
        {
            // Yields null, not an exception, if the stored instance is not a TestFacade.
            return m_instance as TestFacade;
        }

        protected override void InitializeController()
        {
            base.InitializeController();
        }
    }
}
