-- SkyDemo 演示数据库
create table customers ( customerid text primary key , companyname text );
create table orders ( orderid integer primary key , customerid text , shipname text );
create table orderdetails ( orderid integer , productid integer , quantity integer );
create table products ( productid integer primary key , productname text );

insert into customers values ( 'ALFKI' , '三川实业有限公司' );
insert into customers values ( 'ANATR' , '东南实业' );
insert into customers values ( 'ANTON' , '坦森行贸易' );

insert into products values ( 1 , '苹果汁' );
insert into products values ( 2 , '牛奶' );
insert into products values ( 3 , '蕃茄酱' );
insert into products values ( 4 , '盐' );
insert into products values ( 5 , '麻油' );
insert into products values ( 6 , 'Anton''s 辣酱' );

insert into orders values ( 10248 , 'ALFKI' , '余小姐' );
insert into orders values ( 10249 , 'ANTON' , '陈先生' );
insert into orders values ( 10250 , 'ANATR' , '刘先生' );
insert into orders values ( 10252 , 'ALFKI' , '王先生' );
insert into orders values ( 10253 , 'ANTON' , '李小姐' );

insert into orderdetails values ( 10248 , 1 , 12 );
insert into orderdetails values ( 10248 , 3 , 10 );
insert into orderdetails values ( 10249 , 1 , 9 );
insert into orderdetails values ( 10249 , 4 , 40 );
insert into orderdetails values ( 10250 , 2 , 15 );
insert into orderdetails values ( 10250 , 5 , 6 );
insert into orderdetails values ( 10252 , 2 , 5 );
insert into orderdetails values ( 10252 , 4 , 20 );
insert into orderdetails values ( 10252 , 5 , 8 );
insert into orderdetails values ( 10253 , 3 , 20 );
insert into orderdetails values ( 10253 , 6 , 12 );
