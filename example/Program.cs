// Opens the planner on the stand-in engine and plays a short session with the pointer: two walls,
// then two modules dragged from the menu onto wall 2, the second dropped 3 cm from the first.
using System;
using UnityEngine;
using UnityEngine.UI;

PlannerScene scene = new PlannerScene();
scene.LoadMenu();
scene.Click(scene.TwoWalls);
scene.LoadPlanner();

scene.AddFromMenu(scene.Icons[0], scene.OnWall(2, 1.0f, 1));
scene.AddFromMenu(scene.Icons[1], scene.OnWall(2, 1.53f, 1));

foreach (GameObject row in StaticDatas.articleList)
{
    Article article = row.GetComponent<Article>();
    Console.WriteLine(article._name.text + " | " + article._dimensions.text.Replace("\r\n", " ") + " | " + article.Price);
}
Console.WriteLine("Total: " + scene.Total.text);
foreach (TextMesh label in UnityEngine.Object.FindObjectsOfType<TextMesh>())
    Console.WriteLine("Line: " + label.text + (label.transform.eulerAngles.y == 270 ? " (wall 1)" : " (wall 2)"));
foreach (Exception e in Engine.Errors)
    Console.Error.WriteLine(e);
