using System;
using System.Collections.Generic;
using System.Globalization;

namespace GraphingLibrary
{
    /// <summary>
    /// A function of x parsed from text such as "exp(-x^2)". Names are case-insensitive; an
    /// expression that does not parse is kept (for its legend text) with IsValid false.
    /// </summary>
    public class Expression
    {
        /// <summary>
        /// The functions of FormMain.strFunctions. pow has one argument, because the UI has no comma
        /// key and its "^" key is the two-argument power; pow(a) is 10^a, the inverse of log as exp is of ln.
        /// </summary>
        private static readonly Dictionary<string, Func<double, double>> functions = new Dictionary<string, Func<double, double>>
        {
            { "abs", Math.Abs }, { "floor", Math.Floor }, { "round", a => Math.Round(a, MidpointRounding.AwayFromZero) },
            { "sign", a => double.IsNaN(a) ? a : Math.Sign(a) }, { "sqrt", Math.Sqrt }, { "exp", Math.Exp },
            { "ln", Math.Log }, { "log", Math.Log10 }, { "sin", Math.Sin }, { "cos", Math.Cos }, { "tan", Math.Tan },
            { "arcsin", Math.Asin }, { "arccos", Math.Acos }, { "arctan", Math.Atan },
            { "sinh", Math.Sinh }, { "cosh", Math.Cosh }, { "tanh", Math.Tanh },
            { "arcsinh", a => Math.Log(a + Math.Sqrt(a * a + 1)) }, { "arccosh", a => Math.Log(a + Math.Sqrt(a * a - 1)) },
            { "arctanh", a => 0.5 * Math.Log((1 + a) / (1 - a)) }, { "pow", a => Math.Pow(10, a) },
            { "sec", a => 1 / Math.Cos(a) }, { "cosec", a => 1 / Math.Sin(a) }, { "cot", a => Math.Cos(a) / Math.Sin(a) },
            { "sech", a => 1 / Math.Cosh(a) }, { "csch", a => 1 / Math.Sinh(a) }, { "coth", a => Math.Cosh(a) / Math.Sinh(a) }
        };

        private static readonly Dictionary<string, double> constants = new Dictionary<string, double>
        {
            { "pi", Math.PI }, { "e", Math.E }, { "deg", Math.PI / 180 }
        };

        private readonly string text;
        private readonly Func<double, double> f;
        private readonly string s;
        private int pos;

        public Expression(string text)
        {
            this.text = text;
            s = text.ToLowerInvariant();
            try
            {
                f = Sum();
                if (pos < s.Length) f = null;
            }
            catch (FormatException)
            {
                f = null;
            }
        }

        public bool IsValid => f != null;

        /// <summary>
        /// NaN where the expression is invalid or undefined at x.
        /// </summary>
        public double Evaluate(double x) => f == null ? double.NaN : f(x);

        /// <summary>
        /// The text as entered, shown in the legend.
        /// </summary>
        public override string ToString() => text;

        // Recursive descent: Sum > Product > Unary > Power > Primary, so "-x^2" is -(x^2) and "2^-x" is allowed.
        private Func<double, double> Sum()
        {
            Func<double, double> a = Product();
            while (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
            {
                char op = s[pos++];
                Func<double, double> l = a, r = Product();
                a = op == '+' ? (Func<double, double>)(x => l(x) + r(x)) : x => l(x) - r(x);
            }
            return a;
        }

        private Func<double, double> Product()
        {
            Func<double, double> a = Unary();
            while (pos < s.Length && (s[pos] == '*' || s[pos] == '/' || s[pos] == '%'))
            {
                char op = s[pos++];
                Func<double, double> l = a, r = Unary();
                if (op == '*') a = x => l(x) * r(x);
                else if (op == '/') a = x => l(x) / r(x);
                else a = x => { double n = l(x), m = r(x); return n - m * Math.Floor(n / m); }; // modulo with the sign of the divisor, so x%2 repeats for negative x
            }
            return a;
        }

        private Func<double, double> Unary()
        {
            if (pos < s.Length && s[pos] == '-')
            {
                pos++;
                Func<double, double> a = Unary();
                return x => -a(x);
            }
            return Power();
        }

        private Func<double, double> Power()
        {
            Func<double, double> b = Primary();
            if (pos < s.Length && s[pos] == '^')
            {
                pos++;
                Func<double, double> p = Unary();
                return x => Math.Pow(b(x), p(x));
            }
            return b;
        }

        private Func<double, double> Primary()
        {
            if (pos >= s.Length) throw new FormatException();
            int start = pos;
            if (s[pos] == '(')
            {
                pos++;
                return Closed(Sum());
            }
            if (char.IsDigit(s[pos]) || s[pos] == '.')
            {
                while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
                double v = double.Parse(s.Substring(start, pos - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                return x => v;
            }
            // A name is the whole run of letters, so "e" never matches the start of "exp".
            while (pos < s.Length && char.IsLetter(s[pos])) pos++;
            string name = s.Substring(start, pos - start);
            if (name == "x") return x => x;
            if (constants.TryGetValue(name, out double c)) return x => c;
            if (functions.TryGetValue(name, out Func<double, double> fn) && pos < s.Length && s[pos] == '(')
            {
                pos++;
                Func<double, double> a = Closed(Sum());
                return x => fn(a(x));
            }
            throw new FormatException();
        }

        private Func<double, double> Closed(Func<double, double> a)
        {
            if (pos >= s.Length || s[pos] != ')') throw new FormatException();
            pos++;
            return a;
        }
    }
}
