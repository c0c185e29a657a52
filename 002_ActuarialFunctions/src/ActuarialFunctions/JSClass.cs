/*
 * Values a life annuity on one or two lives as the sum of discounted, optionally indexed payments.
 * The constructor stores the inputs, takes survivor counts at the deferred start and finds the
 * first indexed payment. It then calls computeAllPrest, so the whole schedule exists once
 * construction ends. computePrest moves two running ages forward and extends a cumulative index
 * list, so it expects payment numbers 1, 2, 3 … in order, as computeAllPrest supplies them. getSum
 * adds the stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActuarialFunctions
{
    internal class JSClass
    {
        double age1;
        double[] lx1;
        double[] interet;
        double age2;
        double[] lx2;
        double reversion;
        double garantie;
        double differe;
        double annpaye;
        double[] indexation;
        double first_age_index;
        double freq;
        bool due;
        bool qxpre;
        bool certain_reduced;
        double pcmar;
        double fraction_first_index;


        double freq_inc ;
        double inc;
        /// <summary>
        /// Survivor counts at each life's age plus differe; every later survival ratio is taken
        /// against these.
        /// </summary>
        double lx1_base;
        double lx2_base;

        double tmp;
        double index_cumul = 1;
        double index_cumul_prev_year = 1;
        double fia;
        double age1_tmp;
        double age2_tmp;
        int total_payments;

        /// <summary>
        /// Number of the first payment that gets an indexation increase; later increases come every
        /// freq payments after it.
        /// </summary>
        int nbPaimentsAvantIndexation;
        bool must_index;
        /// <summary>
        /// Slot 0 of both lists is a placeholder, so slot n belongs to payment n; indexes holds the
        /// running product of increases.
        /// </summary>
        List<double> prests;
        List<double> indexes;

        double index_year;


        public JSClass(double age1, double[] lx1, double[] interet, double age2, double[] lx2,
            double reversion, double garantie, double differe, double annpaye,
            double[] indexation, double first_age_index, double freq, bool due,
            bool qxpre, bool certain_reduced, double pcmar, double fraction_first_index,
            int total_payments)
        {
            prests = new List<double>();
            indexes = new List<double>();

            this.age1 = age1;
            this.lx1 = lx1;
            this.interet = interet;
            this.age2 = age2;
            this.lx2 = lx2;
            this.reversion = reversion;
            this.garantie = garantie;
            this.differe = differe;
            this.annpaye = annpaye;
            this.indexation = indexation;
            this.first_age_index = first_age_index;
            this.freq = freq;
            this.due = due;
            this.qxpre = qxpre;
            this.certain_reduced = certain_reduced;
            this.fraction_first_index = fraction_first_index;
            this.pcmar = pcmar;
           
            freq_inc = 1d / freq;
            inc = due ? 0d : -1 * freq_inc;

            lx1_base = Utility.interpolateLx(lx1, age1 + differe);
            lx2_base = Utility.interpolateLx(lx2, age2 + differe);

            must_index = Utility.IsIndexed(indexation);

            // Without a first indexation age (-1), the first increase comes one year after the
            // deferred start; otherwise it comes at the later of that start and first_age_index.
            if (first_age_index == -1)
            {
                tmp = age1 + differe + 1;
            }
            else
            {
                tmp = Math.Max(age1 + differe, first_age_index);
            }

            // Periods from the deferred start to the first increase, snapped to a whole number
            // when within 1e-7 so that rounding noise cannot lift Math.Ceiling by one. Example:
            // freq 12 and first_age_index -1 give 12 periods, so payment 13 is the first indexed
            // one.
            var tmp2 = freq * (tmp - age1 - differe);
            var tmp3 = Math.Round(tmp2);
            if (Math.Abs(tmp3 - tmp2) < 0.0000001)
            {
                tmp2 = tmp3;
            }

            nbPaimentsAvantIndexation = (1 + ((int)(Math.Ceiling(tmp2))));

            fia = Math.Ceiling(tmp2) / freq + age1 + differe;

            this.total_payments = total_payments;

            age1_tmp = age1 + differe;
            age2_tmp = age2 + differe;
            computeAllPrest();


        }

        public void computeAllPrest()
        {
            // The placeholder index of 1 lets computePrest read indexes[numPaiment - 1] for
            // payment 1.
            prests.Add(0);
            indexes.Add(1);
            for (int numPaiment = 1; numPaiment <= total_payments; numPaiment++)
            {
                prests.Add(computePrest(numPaiment));
            }
        }

        public double getSum()
        {
            return prests.Sum();
        }

        public double computePrest(int numPaiment)
        {
            //  20/06/2021 Corrected (temporaryly) when Age1 and Age2 are 0, than skip the calculations, since theh results is alway 0, and this would be to avoid
            // the error in computing VT when Age is null


            if (lx1_base == 0 && lx2_base == 0)
                return 0;

            // don't increment age at first payment
            if ((numPaiment) != 1 || (!due))
            {
                // When payments are due at the start of each period, the first one stays at the
                // start age; every other call moves both ages one period. With freq 12, due puts
                // payment 2 at start + 1/12, while not due puts payment 1 there.
                age1_tmp += freq_inc;
                age2_tmp += freq_inc;
            }

            double prest;

            var lx11 = Utility.interpolateLx(lx1, age1_tmp);
            var lx21 = Utility.interpolateLx(lx2, age2_tmp);


            if (lx11 == 0 && reversion == 0)
            {
                return 0;
            }

            if (lx11 == 0 && lx21 == 0)
            {
                return 0;
            }

            // Discounting is measured from age1, not from the deferred start, so the deferral
            // period is discounted as well.
            double dis = Utility.VT(interet, age1_tmp - age1);
            // A zero count on either side gives a ratio of 0 instead of a division by zero.
            double rapport1 = (lx1_base == 0 || lx11 == 0) ? 0 : lx11 / lx1_base;
            double rapport2 = (lx2_base == 0 || lx21 == 0) ? 0 : lx21 / lx2_base;
            double rapport = rapport1;

            // Weight for the second life being alive after the first has died, at the reversion
            // share.
            double rapport_reversion = rapport2 * (reversion) * (1 - rapport1);

            tmp = 1;

            if (must_index)
            {
                // With freq 12 and the first increase at payment 13, increases fall on payments
                // 13, 25, 37 and so on. The first increase applies only fraction_first_index of
                // the year's rate, which comes from the ratio of accumulated indexation now and
                // one year earlier.
                if ((numPaiment >= nbPaimentsAvantIndexation) || (nbPaimentsAvantIndexation == 1))
                {
                    if ((((int)((numPaiment - nbPaimentsAvantIndexation) / freq))) == ((numPaiment - nbPaimentsAvantIndexation) / freq))
                    {
                        index_cumul = 1d / Utility.VT(indexation, (age1_tmp - age1));
                        index_cumul_prev_year = 1d / Utility.VT(indexation, (age1_tmp - 1 - age1));
                        index_year = index_cumul / index_cumul_prev_year - 1;
                        if (numPaiment == nbPaimentsAvantIndexation)
                        {
                            tmp = 1 + index_year * fraction_first_index;
                        }
                        else
                        {
                            tmp = 1 + index_year;
                        }
                    }

                }
            }

            indexes.Add(indexes[numPaiment - 1] * tmp);
            double index_cum = indexes[numPaiment];



            
            double rapport_moyen = 0;


            // Payments past annpaye years are zero: annpaye 10 with freq 12 zeroes payment 121
            // onward, since 121/12 exceeds 10.
            if (numPaiment / freq > annpaye)
            {
                prest = 0;

            }
            else
            {

                double age_prec;
                if (numPaiment == 1)
                {
                    age_prec = numPaiment / freq;
                }
                else
                {
                    age_prec = (numPaiment - 1) / freq;
                }



                // Inside the guarantee the payment is certain (ratio 1) or, when certain_reduced,
                // the first life's ratio plus the reversion share of the rest. Afterwards it is
                // the first life's ratio plus the reversion weight times pcmar. With garantie 5
                // and freq 12, payment 60 tests 59/12 and is guaranteed; payment 61 tests 5 and is
                // not.
                if (age_prec < garantie)
                {
                    if (certain_reduced)
                    {
                        rapport_moyen = rapport1 + (1 - rapport1) * reversion;
                    }
                    else
                    {
                        rapport_moyen = 1;
                    }
                }
                else
                {
                    rapport_moyen = rapport + rapport_reversion * pcmar;
                }
              

                prest =  rapport_moyen * dis * index_cum;

            }
            return prest;
        }




    }
}
