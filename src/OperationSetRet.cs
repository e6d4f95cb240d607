using Newtonsoft.Json;
using Rain.Data;
using Rain.Lesson;
using System.Windows;
using RainForms;

namespace Rain
{
}
