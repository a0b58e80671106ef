/*
 * Runs Generate with no polygon, which returns an empty layer dictionary.
 */
namespace AerialSurveyAreaGenerator
{
    class Program
    {
        static void Main(string[] args)
        {
            AerialSurveyAreaGenerator generator = new AerialSurveyAreaGenerator();
            generator.Generate(null, 0);
        }
    }
}
