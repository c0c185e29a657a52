/*
 * Holds the settings that pick and adjust a mortality table and turns them into a single string
 * key.
 */
namespace ActuarialFunctions
{
    internal class LXParams
    {
        double Sexe;
        string NomQx;
        int AgeMove;
        double Load;
        bool Projection;
        string ProjectionScale;
        int ProjectionBaseYear;
        int AnEval;
        int AgeEval;

        public LXParams(double Sexe, string NomQx, int AgeMove, double Load, bool Projection, string ProjectionScale, int ProjectionBaseYear, int AnEval, int AgeEval)
        {
            this.Sexe = Sexe;
            this.NomQx = NomQx;
            this.AgeMove = AgeMove;
            this.Load = Load;
            this.Projection = Projection;
            this.ProjectionScale = ProjectionScale;
            this.ProjectionBaseYear = ProjectionBaseYear;
            this.AnEval = AnEval;
            this.AgeEval = AgeEval;
        }


        /// <summary>
        /// Concatenates every field's string form in declaration order with no separator; the
        /// number formats follow the current culture.
        /// </summary>
        public string hash()
        {
            return Sexe.ToString() + NomQx + AgeMove.ToString() + Load.ToString() + Projection.ToString() + ProjectionScale + ProjectionBaseYear.ToString() + AnEval.ToString() + AgeEval.ToString();
            
        }




    }
 
}
