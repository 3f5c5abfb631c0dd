/*
 * Holds one gacha banner parsed from JSON, with prices for one and ten pulls. Its prize list is
 * filled by GashaPrize.BindToGasha through BindPrize.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class Gasha {
    public int id;
    public string name;
    public int type;
    public int startTime;
    public int endTime;
    public string banner;
    public string preview;
    public int price_1;
    public int price_10;

    public List<GashaPrize> gashaPrize;

    public Gasha(JsonData jsonData) {
        id = jsonData["id"].Int;
        name = jsonData["name"].String;
        type = jsonData["type"].Int;
        startTime = jsonData["start_time"].Int;
        endTime = jsonData["end_time"].Int;
        banner = jsonData["banner"].String;
        preview = jsonData["preview"].String;
        price_1 = jsonData["price_1"].Int;
        price_10 = jsonData["price_10"].Int;
        // Only this constructor creates the list. The empty constructor leaves it null, so
        // BindPrize needs an instance built from JSON.
        gashaPrize = new List<GashaPrize>();
    }

    public Gasha() { }

    public void BindPrize(GashaPrize prize) {
        gashaPrize.Add(prize);
    }




}
