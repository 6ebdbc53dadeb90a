// Stand-in for BlazorSpinner's Spinner (not served here): renders nothing.
namespace BlazorSpinner;

public class Spinner : ComponentBase { }
